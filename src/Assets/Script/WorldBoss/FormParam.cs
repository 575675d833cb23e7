/*
 * Gives a UI object a key/value pair: the key is its GameObject name and the value is the label
 * read by UiUtil.GetLabel.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 当前界面的参数
/// </summary>
public class FormParam : MonoBehaviour
{
    private Transform m_cur_tran;

    public string ParamValue()
    {
        // Caches transform on first use.
        if (m_cur_tran == null)
            m_cur_tran = transform;
        string str = UiUtil.GetLabel(m_cur_tran);
        return str;
    }

    public string ParamKey()
    {
        if (m_cur_tran == null)
            m_cur_tran = transform;
        return m_cur_tran.name;
    }
}
