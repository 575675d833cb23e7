/*
 * Static helpers for NGUI user interfaces. Most methods find a widget on a transform through
 * Util.GetOneWidget and then read or set its text, colour, sprite, texture, alpha, slider value or
 * depth. Others switch colliders and camera layers, resize sprites and textures to their source
 * images, place one widget against another along an axis, fit a background around an object, and
 * shorten strings for display. The only shared state is the StaticColor palette. Some methods call
 * others: SetLabelByPath calls SetLabel, SetSprite and SetTexture call AdjustToMaxSize, and
 * ConstrainStringSafe calls GetUtf8Len; SetAlpha and SetClickable walk the whole child hierarchy.
 */
using UnityEngine;

public class UiUtil : MonoBehaviour {
	public UiUtil ()
	{
		
	}
	
	#region StaitcColor
	/// <summary>
	/// The fields are public static and not readonly, so any code can reassign one, and
	/// GetEnumColor then returns the new value.
	/// </summary>
	public static class StaticColor
	{
	    public static Color GRAY  = new Color(0, 0, 0);
		public static Color BLUE	   = new Color(0.18431373f, 0.87843141f, 0.90980393f);
		public static Color DARK_BLUE	   = new Color(0.16862746f, 0.81568629f, 0.8509804f);
		public static Color PINK = new Color(0.48235294f, 0.47450981f, 0.47843137f);
		public static Color ORANGE = new Color(0.80000001f, 0.45098042f, 0.050980393f);
		public static Color RED = new Color(1f, 0.043137256f, 0.043137256f);
		public static Color PURPLE = new Color(0.65882355f, 0.2f, 0.50588238f);
		public static Color WHITE = new Color(1,1,1);
		public static Color YELLOW = new Color(0.95294118f, 0.89803928f, 0.18039216f);
		public static Color GREEN = new Color(0.46666667f, 0.99215686f, 0.57647061f);
		public static Color YELLOW_STROKE = new Color(0.9764706f,0.93333334f,0.5882353f);
		public static Color UI_LOG = new Color(0.023529412f,0.16862746f,0.3019608f);
		public static Color GOLD = new Color(0.94901961f,0.69803923f,0);
	}
	
	//return color by level or county
	public static Color GetEnumColor(int type)
	{
		// A default Color is (0,0,0,0). Any type with no case, such as 17, a negative value or
		// anything above 30, returns it.
		Color color = new Color();

		// Several codes share one colour; for example, 5 and 18 both give GRAY.
		switch(type)
		{
		case 5:
		case 18:
			color = StaticColor.GRAY;
			break;

		case 7:
		case 19:
			color = StaticColor.BLUE;
			break;

		case 0:
		case 4:
		case 20:
			color = StaticColor.DARK_BLUE;
			break;

		case 12:
		case 13:
		case 21:
			color = StaticColor.PINK;
			break;

		case 2:
		case 8:
		case 15:
		case 22:
			color = StaticColor.ORANGE;
			break;

		case 10:
		case 23:
			color = StaticColor.RED;
			break;

		case 24:
			color = StaticColor.PURPLE;
			break;

		case 1:
		case 6:
		case 9:
		case 11:
		case 25:
			color = StaticColor.WHITE;
			break;

		case 3:
		case 14:
		case 26:
			color = StaticColor.YELLOW;
			break;

		case 16:
		case 27:
			color = StaticColor.GREEN;
			break;

		case 28:
			color = StaticColor.YELLOW_STROKE;
			break;

		case 29:
			color = StaticColor.UI_LOG;
			break;

		case 30:
			color = StaticColor.GOLD;
			break;
		}

		return color;
	}
	#endregion StaitColor
	
	#region lable
	public static void SetLabel(Transform go, string text, Color color)
	{
		// A null transform or a missing UILabel is ignored without logging.
		if(go == null) return;
		
		UILabel lab = Util.GetOneWidget<UILabel>(go);
		if(lab != null) {
			lab.text = text;
			lab.color = color;
		}
	}
	
	public static void SetLabel(Transform go, string text)
	{
		if(go == null)
			return;

        UILabel lab = Util.GetOneWidget<UILabel>(go);

		if(lab != null)
			lab.text = text;
	}

	public static void SetLabelByPath (Transform root, string path, string text)
	{
		Transform parent = root;
		Transform p = null;
		// The path is a comma-separated chain of child names starting below root. For example,
		// "Panel,Title" finds the direct child Panel and then Panel's direct child Title; at each
		// level the first child with a matching name wins.
		string [] paths = path.Split(',');
		// i is declared outside the loop so that afterwards it shows how many segments matched.
		int i = 0;
		for(int n = paths.Length; i < n; ++i)
		{
			bool isSuccess = false;
			for(int j = 0,m= parent.childCount; j < m; ++j)
			{
				p = parent.GetChild(j);
				if(p.name == paths[i])
				{
					isSuccess = true;
					parent = p;
					break;
				}
			}
			if(!isSuccess)
			{
				// Breaking on a miss leaves i below paths.Length, so the label is not set.
				Debug.LogError ("path error! :" +path);
				break;
			}

		}
		// The label is set only when every segment matched.
		if(i == paths.Length)
			SetLabel(parent,text);
	}

    public static string GetLabel (Transform go)
    {
        if (go == null)
        {
            // A null transform and a transform without a label both return an empty string, so
            // callers cannot tell these cases apart.
            return string.Empty;
        }
        
        UILabel lab = Util.GetOneWidget<UILabel>(go);
        
        if (lab == null)
        {
            return string.Empty;
        }
        
        return lab.text;
    }
	
    public static void SetDepth(Transform g, int depth)
    {
        UISprite s = Util.GetOneWidget<UISprite>(g);
        // The depth is written only when it differs from the current value.
        if (s.depth != depth)
        {
            s.depth = depth;
        }
    }

    public static void SetColor(Transform go, Color color)
    {
        UIWidget wid = Util.GetOneWidget<UIWidget>(go);
        wid.color = color;
    }

    public static Color GetColor(Transform go)
    {
        UIWidget wid = Util.GetOneWidget<UIWidget>(go);
        return wid.color;
    }

	//set UISprite
	public static void SetSprite(Transform go, string sprite,float defaultSize = 0f)
	{

		UISprite uiSprite = Util.GetOneWidget<UISprite>(go);
		if(uiSprite == null) {

			Debug.Log( sprite);

		}

		uiSprite.spriteName = sprite;	

		// The sprite name is set first, so the resize reads the widget's current texture; a size
		// of 0 skips resizing.
		if(defaultSize != 0)

			AdjustToMaxSize(go, defaultSize);

        // The sprite is updated immediately instead of waiting for its next frame.
        uiSprite.Update();
	}
	#endregion lable

	#region texture
	public static void SetTexture(Transform go, Texture tex, float toMaxSize = 0)
	{
		UITexture uiTexture = Util.GetOneWidget<UITexture>(go);

		if(uiTexture == null){

			Debuger.LogError ("[SetTexture null].");

		}

		uiTexture.mainTexture = tex;

		if(toMaxSize != 0)
			AdjustToMaxSize(go, toMaxSize);
	}
	#endregion texture

	#region image

	//限制UIsprite或UItexture大小使其等于maxWidth
	public static void AdjustToMaxSize(Transform go, float maxWidth)
	{
		UIBasicSprite basicSprite = go.GetComponent<UIBasicSprite>();

		// The scale makes the longer texture side equal maxWidth. For a 200x100 texture and
		// maxWidth 50, scale is 0.25 and the result is 50x25; the int casts truncate.
		float scale = maxWidth / Mathf.Max(basicSprite.mainTexture.width, basicSprite.mainTexture.height);
		
		basicSprite.width = (int)(basicSprite.mainTexture.width * scale);
		
		basicSprite.height = (int)(basicSprite.mainTexture.height * scale);
	}

	public static void SetAlpha(GameObject go, float alpha)
	{
		SetAlpha(go.transform, alpha);
	}

	//仅限用在锁定时修改alpha，解锁时变回原来的
	public static void SetAlpha(Transform go, float alpha)
	{
		// Each widget in the subtree gets the same absolute alpha, not a multiplied one, and the
		// earlier value is not stored, so the caller must restore it.
		UIWidget uiWidget = Util.GetOneWidget<UIWidget>(go);

		if(uiWidget != null)
			uiWidget.alpha = alpha;

		for(int i = 0,n = go.childCount;i<n;++i)
		{
			SetAlpha(go.GetChild(i),alpha);
		}
	}
	#endregion image

	#region Button

	//根据GameObject是否有碰撞设置是否可点击
	public static void SetClickable(GameObject go, bool isClickable)
	{
		if(go == null)
		{
			Debug.Log ("[SetUnClickable go null]");
			return;
		}
		// This overload switches every BoxCollider in the subtree, while SetSelfClickable touches
		// only the object's own collider.
		BoxCollider col = go.GetComponent<BoxCollider>();

		if(col != null)
			col.enabled = isClickable;
		
		for(int i = 0,n = go.transform.childCount; i<n; ++i)
		{
			GameObject gameObject = go.transform.GetChild(i).gameObject;
			SetClickable(gameObject,isClickable);
		}
	}

	public static void SetSelfClickable(Transform go, bool isClickable)
	{
		BoxCollider col = go.GetComponent<BoxCollider>();
	
		if(col != null)
			col.enabled = isClickable;
	}

	public static void SetClickable(Transform go, bool isClickable)
	{
		SetClickable(go.gameObject, isClickable);
	}

	#endregion Button

	#region camera
	public static void SetUICameraLayer(GameObject go, int layer)
	{
		// The layer is set first so that go.layer below reads the new value. For layer 5, both
		// masks become 1 << 5 = 32.
		NGUITools.SetLayer(go, layer);
		
		UICamera uiCamera = go.GetComponent<UICamera>();
		Camera cam = go.GetComponent<Camera>();
		if(cam != null) 
		{
			cam.cullingMask = 1 << go.layer;  //设置让本camera只渲染自己层的物件
		}
		if(uiCamera != null)
			uiCamera.eventReceiverMask = 1 << go.layer; //设置让本camera响应自己层的事件
	}
	#endregion camera

	public static Font GetFont()
	{
		// Each call goes through Resources.Load with this path.
		Font font = Resources.Load<Font>("fonts/dy_Trebuchet");

		return font;
	}

	
	//相对中心点0.0的窗口宽高的比例(slider滑动条0 ~ 1)
	public static void SetSlider(Transform go, float value)
	{
		if(go == null) return;

		UISlider slider = Util.GetOneWidget<UISlider>(go);

		if(slider != null)
		{
			slider.value = value;
		}
		else
		{
			Debuger.LogError("[SetSliderValue]: slider not exist.");
		}
	}

	public static float GetSlider(Transform go)
	{
		// Returns 0 for a null transform or a missing slider, so 0 is also a valid slider value
		// that cannot be told apart.
		if(go == null) return 0.0f;

		UISlider slider = Util.GetOneWidget<UISlider>(go);
		
		if(slider != null)
		{
			return slider.value;
		}
		
		Debuger.LogError("[SetSliderValue]: slider not exist.");
		return 0.0f;
	}

	public static void SetParent(GameObject go, Transform parent)
	{
		if(go == null || parent == null)
			return ;
		SetParent(go.transform, parent);
	}

	public static void SetParent(Transform go, Transform parent)
	{
		if(go == null || parent == null)
			return ;
		go.parent = parent;

		// After parenting, position and rotation are reset to zero and scale to one, so the object
		// sits at the parent's origin.
		go.localPosition = Vector3.zero;
		
		go.localScale = Vector3.one;

		go.localEulerAngles = Vector3.zero;
	}
	#region SAUIBackWidget
	//设置实体物体基于sprite的宽高
	public static void SetObjAdaptSpriteSize(Transform go,float disatance = 1)
	{
		UISprite sprite = Util.GetOneWidget<UISprite>(go);
		
		if(sprite == null) return ;

		//设置sprite大小 跟着 ui图片大小而定
		UISpriteData sp = sprite.atlas.GetSprite(sprite.spriteName);

		if(sp != null)
		{
			// The size is the atlas sprite size plus its padding, times the factor. For a 40x20
			// sprite with 2 padding on each side and a factor of 1.5, the result is (40+4)*1.5 =
			// 66 by (20+4)*1.5 = 36.
			sprite.width = (int)(disatance * (sp.width + sp.paddingRight + sp.paddingLeft));
			sprite.height = (int)(disatance * (sp.height + sp.paddingTop + sp.paddingBottom));
		}
	}
	
	//设置物体基于tex的宽高
	public static void SetObjAdaptTexture(Transform go, float distance = 1 )
	{
		UITexture texture = Util.GetOneWidget<UITexture>(go);
		
		if(texture == null || texture.mainTexture == null) return ;

		// The texture is scaled from its own pixel size; with a null texture or no texture,
		// nothing changes.
		texture.width = (int)(distance * texture.mainTexture.width);
		
		texture.height = (int)(distance * texture.mainTexture.height);
	}
	
	//将y轴上挪boardEdgeOffset的距离
	public static void SetWidgetUpDown(Transform upTrans, Transform downTrans, float boardEdgeOffset =10.0F, bool setDownY = true)
	{
		// Both bounds are in world space. The bottom edge of up and the top edge of down are both
		// converted into downTrans.parent space, so when up is moved the offset matches only if up
		// shares that parent.
		Bounds upBounds = NGUIMath.CalculateAbsoluteWidgetBounds(upTrans);
		Bounds downBounds = NGUIMath.CalculateAbsoluteWidgetBounds(downTrans);
		
		//获取上方widget在down父物体坐标系下的Bounds
		Vector3 wupEdge = downTrans.parent.InverseTransformPoint(upBounds.center - upBounds.size / 2);
		//获取下方widget在down父物体坐标系下的Bounds
		Vector3 wdownEdge = downTrans.parent.InverseTransformPoint(downBounds.center + downBounds.size / 2);
		
		// Moving down puts its top edge boardEdgeOffset below up's bottom edge. With up's bottom
		// at 0, down's top at 5 and an offset of 10, offset.y = 0-10-5 = -15, so down's top ends
		// at -10. The else branch gives 5-0+10 = 15, so up's bottom ends at 15.
		if(setDownY)
		{
			//down需要偏移的量
			Vector3 offset = wupEdge + Vector3.down * boardEdgeOffset - wdownEdge;
			//更改down widget的y
			downTrans.localPosition += new Vector3(0, offset.y, 0);
			
			return ;
		}
		else {
			//up需要偏移的量
			Vector3 offset = wdownEdge - wupEdge + Vector3.up * boardEdgeOffset;
			//更改up widget的y
			upTrans.localPosition += new Vector3(0, offset.y, 0);
			return ;
		}
	}
	
	//将x轴上挪boardEdgeOffset的距离
	public static void SetWidgetLeftRight(Transform leftTrans, Transform rightTrans, float boardEdgeOffset = 10.0F, bool setRightX = true)
	{
		// The right edge of left is taken in leftTrans.parent space and the left edge of right in
		// rightTrans.parent space; the two spaces must agree for the gap to be exact.
		Bounds leftBounds = NGUIMath.CalculateAbsoluteWidgetBounds(leftTrans);
		Bounds rightBounds = NGUIMath.CalculateAbsoluteWidgetBounds(rightTrans);
		
		//获取left widget在left父物体坐标系下的Bounds
		Vector3 leftEdge = leftTrans.parent.InverseTransformPoint(leftBounds.center + leftBounds.size / 2);
		//获取right widget在right父物体坐标系下的Bounds
		Vector3 rightEdge = rightTrans.parent.InverseTransformPoint(rightBounds.center - rightBounds.size / 2);
		
		// With left's right edge at 100, right's left edge at 90 and an offset of 10, right moves
		// by 100+10-90 = 20, to 110. The else branch moves left by 90-100-10 = -20, so its right
		// edge ends at 80.
		if(setRightX)
		{
			//right需要偏移的量
			Vector3 offset = leftEdge + Vector3.right * boardEdgeOffset - rightEdge;
			//更改right widget的x
			rightTrans.localPosition += new Vector3(offset.x, 0, 0);
			
			return ;
		}
		else {
			//left需要偏移的量
			Vector3 offset = rightEdge - leftEdge + Vector3.left * boardEdgeOffset;
			//更改left widget的x
			leftTrans.localPosition += new Vector3(offset.x, 0, 0);
			return ;
		}
	}
	#endregion
	
	#region SAUIBase
	//指定背景和物体设置背景宽高（背景自身ceter应对齐目标物体ceter的0.0，0.0）
	// obj		: 物体
	// background : 背景物体，挂了UIBasicSprite脚本，一般是UISprite
	// edgeValue : 宽度和高度偏差值
	public static void SetBackgroundHeight(Transform obj, Transform background, Vector2 edgeValue)
	{
		UIBasicSprite basicSprite = background.GetComponent<UIBasicSprite>();
		if(basicSprite)
		{
			//求出目标物体的Bounds
			Bounds baseBounds = NGUIMath.CalculateRelativeWidgetBounds(obj);
			//背景
			basicSprite.width = (int)(baseBounds.size.x + edgeValue.x);
			basicSprite.height = (int)(baseBounds.size.y + edgeValue.y);
			background.localPosition = baseBounds.center + obj.localPosition;
		}
	}
	#endregion
	
	//字句截断功能
	public static string ConstrainString(string target,int size = 10)
	{
		if(!string.IsNullOrEmpty(target)) 
		{
			if(target.Length > size)
			{
				// Null and empty strings return unchanged. Longer strings keep size-1 characters
				// plus "..", so "abcdefghijkl" with size 10 becomes "abcdefghi..".
				target = target.Substring(0,size - 1) + "..";
			}
		}
		return target;
	}

	//android中substring()会截断unicode编码中间的两个字节数，此方法不会
	public static string ConstrainStringSafe(string target,int size = 10)
	{
		string returnValue = string.Empty;
		if(string.IsNullOrEmpty(target)) return string.Empty;

		byte [] bs = System.Text.Encoding.UTF8.GetBytes(target);
		// The early check compares UTF-8 bytes against size, but the loop below counts characters.
		// "你好世界" is 12 bytes, so with size 10 the loop takes all 4 characters, reaches index 12
		// and returns the text unchanged.
		if(bs.Length <= size)
		{
			return target;
		}

		int writeLen = 0;
		int byteLen = 0;
		int index = 0;
		int length = 0;
		while(writeLen < bs.Length && length < size)
		{
			byteLen = GetUtf8Len(bs[writeLen]);
			// Stops if a lead byte claims more bytes than remain in the array.
			if(byteLen + index > bs.Length)
			{
				break;
			}
			index += byteLen;
			length ++;
			writeLen += byteLen;
		}

		if(index >= bs.Length)
		{
			return target;
		}

		// index always ends on a character boundary, so GetString never splits a multi-byte
		// character. With "abcdefghijkl" and size 10, the result is "abcdefghij..".
		byte [] newBs = new byte[index];
			
		for(int i = 0 ;i< index;i++)
		{
			newBs[i] = bs[i];
		}

		returnValue = System.Text.Encoding.UTF8.GetString(newBs) + "..";

		return returnValue;
	}
	
	//计算utf8字节占位数
	private static int GetUtf8Len(byte value)
	{
		int returnValue = 0;
		for(int i = 0;i<8;i++)
		{
			// The method counts leading 1 bits. A top bit of 0 means a one-byte character. For
			// example, 0xE4 (11100100) gives 3, a continuation byte 10xxxxxx gives 1, and 0xFF
			// gives 8.
			if(i == 0 && ((value >> 7 & 1)) == 0 )
			{
				returnValue = 1;
				break;
			}
			if(((value >> 7-i & 1)) == 1)
			{
				returnValue ++;
			}
			else
			{
				break;
			}
		}
		return returnValue;
	}
}
