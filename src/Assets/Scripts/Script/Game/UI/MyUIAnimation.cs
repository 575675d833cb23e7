/*
 * Animates a UISprite through the atlas sprites whose names start with mPrefix, sorted by name, at
 * mFPS ticks per second. In plain mode each tick shows the next sprite, and at the end playback
 * stops unless looping. With is_checking_stop, the last number in each name becomes a tick
 * threshold, so a sprite is held until the counter m_index reaches the next sprite's number. An
 * optional random pause before leaving the first sprite applies, and m_ani_times counts cycles
 * before animationOver fires. Until RebuildSpriteList has run from Start, frames, framePrefix or
 * GetPlayOnceTime, the list is empty and Update does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class MyUIAnimation : MonoBehaviour
{
    private UISprite mSprite;

    /// <summary>
    /// Seconds accumulated toward the next tick; the surplus carries over between ticks.
    /// </summary>
    private float mDelta = 0f;

    /// <summary>
    /// Position in mSpriteNames of the sprite shown.
    /// </summary>
    private int mIndex = 0;

	/// <summary>
	/// Sprite name prefix. All sprites starting with this value will be considered a part of the animation.
	/// </summary>

	public string mPrefix = string.Empty;

	/// <summary>
	/// Whether the animation will loop or not
	/// </summary>
	[SerializeField]
    private bool mLoop = true;

    public delegate void AnimationOver();

    public AnimationOver animationOver;

    /// <summary>
    /// Framerate for the animation.
    /// </summary>
    public float mFPS;
    /// <summary>
    /// A value of 1 uses MakePixelPerfect; any other value is passed to
    /// UiUtil.SetObjAdaptSpriteSize as the size factor.
    /// </summary>
    public float m_sprite_size = 1f;

    private Transform m_transform;
    public bool is_checking_stop = false;
	/// <summary>
	/// Total number of sprites in the animation.
	/// </summary>

	public int frames { get { if (mSpriteNames.size == 0) RebuildSpriteList(); return mSpriteNames.size; } }

	/// <summary>
	/// Animation prefix.
	/// </summary>

	public string framePrefix { get { return mPrefix; } set { if (mPrefix != value) { mPrefix = value; RebuildSpriteList(); } } }

	public bool loop { get { return mLoop; } set { mLoop = value; } }

	/// <summary>
	/// Whether the animation is playing or not.
	/// </summary>

	public bool isPlaying { get { return mActive; } }

	/// <summary>
	/// Cycles left in threshold mode; it keeps decreasing below zero when looping continues.
	/// </summary>
	public int m_ani_times = 1;
    BetterList<int> m_FrameAndIndex = new BetterList<int>();
    /// <summary>
    /// Tick counter for threshold mode, compared with m_FrameAndIndex and cleared at the end of
    /// each cycle.
    /// </summary>
    int m_index = 0;
	BetterList<string> mSpriteNames = new BetterList<string>();
	private bool mActive = true;

    /// <summary>
    /// Base pause in seconds before leaving the first sprite; 0 turns the pause off.
    /// </summary>
    public float m_interval_time = 0;
    private float m_delta_interval_time = 0f;
    public bool m_need_disable_when_re_name = false;
	// Use this for initialization
	void Start () {
		RebuildSpriteList();
	}

    // Update is called once per frame
    void Update()
    {

        if (mActive && mSpriteNames.size > 1 && Application.isPlaying && mFPS > 0f)
        {
            mDelta += Time.deltaTime;
            float time = 1f / mFPS;

            // At most one tick is taken per Update; when a frame is long, the leftover in mDelta
            // triggers further ticks on later frames.
            if (time < mDelta)
            {
                if (is_checking_stop)
                {
                    // The start of a cycle is seeded with the first threshold. For names run_1,
                    // run_4 and run_6 the thresholds are [1,4,6]. m_index starts at 1 and rises by
                    // one per tick, switching to run_4 when it reaches 4 and to run_6 at 6. The
                    // next tick ends the cycle.
                    if (mIndex == 0 && m_index == 0)
                    {
                        m_index = m_FrameAndIndex[0];
                        if (mActive)
                        {
                            mSprite.spriteName = mSpriteNames[mIndex];
                            mSprite.enabled = true;
                            MyMakePixelPerfect();
                        }
                       
                        if (m_interval_time != 0 )
                        {
                            // m_delta_interval_time starts at 0, so the first cycle does not
                            // pause. While paused, returning early skips the subtraction below, so
                            // mDelta keeps growing until it passes the randomised wait.
                            if (mDelta < m_delta_interval_time)
                            { 
                                return;    
                            }
                            if (mIndex + 1 < mSpriteNames.size)
                            {
                                mIndex++;
                            }
                            // Draws the next pause between 0.8 and 1.2 times m_interval_time; for
                            // 2 s that is 1.6 to 2.4 s.
                            m_delta_interval_time = UnityEngine.Random.Range(m_interval_time * 0.8f, m_interval_time * 1.2f);
                            // With the subtraction below, this leaves mDelta at 0 after the pause.
                            mDelta = time;
                        }
                    }
                    if (mIndex + 1 >= mSpriteNames.size)
                    {                       
                        mIndex = 0;
                        m_index = 0;
                        m_ani_times--;
                        if (m_ani_times <= 0)
                        {
                            if (animationOver != null)
                            {
                                // Cleared after calling, so the callback fires once per assignment
                                // even if the animation keeps looping.
                                animationOver();
                                animationOver = null;
                            }
                        }
                        if (m_ani_times > 0)
                        {                  
                            mActive = true; 
                        }
                        else
                        {                          
                            mActive = mLoop; 
                        }    
                    }
                    else if (++m_index >= m_FrameAndIndex[mIndex + 1])
                    {
                        mIndex++;
                    }
                }
                else
                {
                    // Plain mode ignores m_ani_times and animationOver; reaching the end only
                    // stops playback when loop is false.
                    if (++mIndex >= mSpriteNames.size)
                    {
                        mIndex = 0;
                        mActive = mLoop;
                    }
                   
                  
                }
                if (mActive)
                {
                    mSprite.spriteName = mSpriteNames[mIndex];
                    mSprite.enabled = true;
                    MyMakePixelPerfect();
                }

                mDelta = time > 0f ? mDelta - time : 0f;
            }
        }
        else if (mActive && mSpriteNames.size == 1 &&Application.isPlaying && mFPS > 0f)
        {
            if (mActive)
            {
                if (mSprite.spriteName != mSpriteNames[0])
                {
                    mSprite.spriteName = mSpriteNames[0];                    
                }
               
            }
            mSprite.enabled = true;
            MyMakePixelPerfect();
        }
    }
    private void MyMakePixelPerfect()
    {
        if (mSprite == null) 
        {
            return;
        }
        if (m_sprite_size == 1f)
        {
            mSprite.MakePixelPerfect();
        }
        else
        {
            UiUtil.SetObjAdaptSpriteSize(m_transform,m_sprite_size);
        }

    }
	/// <summary>
	/// Rebuild the sprite list first.
	/// </summary>

	void RebuildSpriteList ()
	{
        if (m_transform == null)
        {
            m_transform = transform;
        }
        // Playback is off while the list rebuilds; Reset at the end switches it back on at the
        // first sprite.
        mActive = false;
        if (mSprite == null) mSprite = GetComponent<UISprite>();
        mSpriteNames.Clear();
        m_FrameAndIndex.Clear();
		if (mSprite != null && mSprite.atlas != null)
		{
			List<UISpriteData> sprites = mSprite.atlas.spriteList;
            
            int value = 0;

			for (int i = 0, imax = sprites.Count; i < imax; ++i)
			{
				UISpriteData sp = sprites[i];

				// An empty prefix collects nothing, so the animation stays idle.
				if (!string.IsNullOrEmpty(mPrefix))
				{
					// If the prefix matches, add this sprite
					if (sp.name.StartsWith(mPrefix))
					{
						mSpriteNames.Add(sp.name);
						List<string> str = new List<string>();
                        Util.SkipAndGetNumStr(sp.name, ref str);


                        // A number is added only when the last digit group parses, so
                        // m_FrameAndIndex can end up shorter than mSpriteNames.
                        if (true == int.TryParse(str[str.Count - 1], out value))
                        {
                            m_FrameAndIndex.Add(value);
                        }
                    }
				}			
			}
			// Names are sorted as strings (run_10 before run_2) and the numbers sorted
			// numerically; the two lists are paired only by position.
			mSpriteNames.Sort(string.Compare);
            m_FrameAndIndex.Sort(SortFunc);

            if (mSpriteNames.size > 0 && mSprite != null)
            {
                mSprite.spriteName = mSpriteNames[0];
                MyMakePixelPerfect();
                if (m_need_disable_when_re_name)
                {
                    mSprite.enabled = false;
                }
            }
        }
        Reset();
	}
    /// <summary>
    /// Never returns 0, so equal values are simply placed in some order; only ascending order
    /// matters.
    /// </summary>
    private int SortFunc(int a,int b)
    {
        if (a < b)
       {
           return -1;
       }
        return 1;
    }
    public float GetPlayOnceTime()
    {
        RebuildSpriteList();
        print("count"+mSpriteNames.size);
        // Assumes one sprite per tick: 5 sprites at 10 fps give (5-1)*0.1 = 0.4 s. The rebuild
        // above also restarts playback.
        return (float)((mSpriteNames.size-1) * (1.0 / mFPS));
    }
	/// <summary>
	/// Reset the animation to its beginning.
	/// </summary>
    public void ResetToFirstSprite()
    {
        mActive = true;
        mIndex = 0;
        if (mSpriteNames.size > 0)
        {
            mSprite.spriteName = mSpriteNames[mIndex];
        }
        MyMakePixelPerfect();
    }
	public void Reset ()
	{
        mActive = true;
		mIndex = 0;
	}
}
