/*
 * Holds the reinforcement window's state for its view. Opening caches the name, coordinate and
 * encamped list from the incoming table and republishes them under the keys the matching view
 * methods read. Clicking an item swaps in that camp's detail, and going back republishes the
 * cached values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ReinforceCtl : WindowBaseCtl
{
	private string m_name;
	private Coord m_coord = new Coord();	
	private List<EnCampBrief> m_encamped_list = new List<EnCampBrief>();
	
	public ReinforceCtl()
	{
	}
	
	override public IEnumerator action_open(Hashtable ht)
	{				
		yield return StartCoroutine( base.action_open( ht ) );        

        if( !gameObject.activeInHierarchy )
        {
            gameObject.SetActive( true );
        }
		ClearParam();		
		m_name = (string)ht["name"];  	
		m_coord = (Coord)ht["coord"];
		m_encamped_list = (List<EnCampBrief>)ht["encamped_list"];		
		AddParam("name", m_name);
		AddParam("coord", m_coord);
		AddParam("encamped_list", m_encamped_list);  
		yield return null;


	}

	override public IEnumerator action_close(Hashtable ht)
	{
		return base.action_close(ht);
	}
	
    IEnumerator action__d_reinforce_item(Hashtable ht)
    {
        Transform button = (Transform)ht["button"];
        List<string> list_param = Util.GetParamList(button.name);
        ClearParam();
        // The first parameter encoded in the clicked item's name is the camp key, parsed as a
        // long; a non-numeric value throws FormatException.
        EnCampDetail encamp_detail = EmbassyModel.GetCampDetailById(long.Parse(list_param[0]));

        AddParam("reinforce_detail", encamp_detail);     
        
        yield return null;

    }
    IEnumerator action_back_btn(Hashtable ht)
	{
        // Only the values cached by action_open are resent, so the back step can reopen the list
        // without the caller supplying them again.
        ClearParam();
        AddParam("name", m_name);
        AddParam("coord", m_coord);
        AddParam("encamped_list", m_encamped_list);
		yield return null;
		
	}

    IEnumerator action_close_btn(Hashtable ht)
    {
        ClearParam();
        yield return null;
    }
}  
