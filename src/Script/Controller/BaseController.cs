/*
 * Runs a controller's named actions as coroutines and then renders the view that matches each
 * action. action_execute resets that action's data table, broadcasts a begin message and runs the
 * action only if that broadcast returns false. It then broadcasts an end message, stores the
 * parameters under "action_param" and hands the table to RenderView. The view name is the action
 * name with "action" replaced by "view". AddParam, SetParam and ClearParam act on the table of the
 * action named in action_name, which Follow keeps pointing at the running action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public abstract class BaseController : MonoBehaviour
{
    public Transform m_trans;
    private string action_name;
    public abstract IEnumerator action_init(Hashtable userData);
    public abstract IEnumerator action_uninit(Hashtable userData);
    public abstract IEnumerator action_open(Hashtable userData);
    public abstract IEnumerator action_close(Hashtable userData);
    public IEnumerator action_execute(Hashtable userData)
    {
        if (m_trans == null)
        {
            m_trans = transform;
        }
        // userData must hold the action method's name under "action"; a missing "param" becomes an
        // empty table.
        string action = (string)userData["action"];
        Hashtable param = (Hashtable)userData["param"];
        if (param == null)
        {
            param = new Hashtable();
        }

        if (!m_controllerData.ContainsKey(action))
        {
            Hashtable viewData = new Hashtable();
            m_controllerData.Add(action, viewData);
        }
        // Cleared on every run, so data from an earlier execution of the same action never reaches
        // its view.
        m_controllerData[action].Clear();
        action_name = action;

        if (!param.Contains("module"))
        {
            // The module name is the object's name without WindowManager.s_name_suffix; a
            // caller-supplied "module" is kept.
            param.Add("module", transform.name.Replace(WindowManager.s_name_suffix, string.Empty));
        }
        if (!MsgManager.Broadcast(transform.name + ":" + action + ":begin", param))
        {
            if (action == "action_init" || action == "action_uninit")
            {
                // Not awaited: only the steps up to its first yield finish before the end
                // broadcast and the view render.
                StartCoroutine(action, param);
            }
            else
            {
                IEnumerator steps = Steps(action, param);
                // Waits for the action to finish, through Follow when reflection found the
                // coroutine, else by starting it by name.
                yield return steps == null ? StartCoroutine(action, param) : StartCoroutine(Follow(action, steps));
            }
        }
        MsgManager.Broadcast(transform.name + ":" + action + ":end", param);

        if (m_controllerData[action].ContainsKey("action_param"))
        {
            m_controllerData[action].Remove("action_param");
        }
        m_controllerData[action].Add("action_param", param);

        Hashtable viewParam = m_controllerData[action];
        // Only the first "action" is replaced, so "action_open" becomes "view_open".
        string view = actionRegex.Replace(action, "view", 1);
        RenderView(view, viewParam);
    }
    // The action's coroutine, found as StartCoroutine finds it by name (also a private one of a base class).
    private IEnumerator Steps(string action, Hashtable param)
    {
        for (Type type = GetType(); type != null; type = type.BaseType)
        {
            System.Reflection.MethodInfo method = type.GetMethod(action, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly, null, new Type[] { typeof(Hashtable) }, null);
            if (method != null)
            {
                return method.Invoke(this, new object[] { param }) as IEnumerator;
            }
        }
        return null;
    }

    // Runs an action's steps with action_name set to it, so that AddParam and ClearParam reach the data of the
    // action that goes on even when another action of this controller has run between two of its steps.
    private IEnumerator Follow(string action, IEnumerator steps)
    {
        while (true)
        {
            action_name = action;
            if (!steps.MoveNext())
            {
                yield break;
            }
            yield return steps.Current;
        }
    }

    protected void RenderView(string name, Hashtable viewParam)
    {
        // A true begin result skips SendMessage, but the end broadcast still fires.
        if (MsgManager.Broadcast(transform.name + ":" + name + ":begin", viewParam))
        { }
        else
        {
            try
            {
                // Reaches each component on this GameObject with a method of that name; finding
                // none is not an error.
                SendMessage(name, viewParam, SendMessageOptions.DontRequireReceiver);
            }
            catch (UnityException e)
            {
                Debuger.LogError(e + " RenderView ERROR: " + name);
            }
        }
        MsgManager.Broadcast(transform.name + ":" + name + ":end", viewParam);
    }
    protected void PreRenderView()
    {
        Hashtable viewParam = m_controllerData[action_name];
        // "action_open" gives "preview_open", rendered with the data the running action has
        // gathered so far.
        string view = actionRegex.Replace(action_name, "preview", 1);
        RenderView(view, viewParam);
    }
    private Dictionary<string, Hashtable> m_controllerData = new Dictionary<string, Hashtable>();
    /// <summary>
    /// Throws KeyNotFoundException unless action_execute has already run this action, as only it
    /// creates the table.
    /// </summary>
    public void AddParam(string action,object key, object value)
    {
        if (m_controllerData[action].Contains(key))
        {
            m_controllerData[action].Remove(key);
        }
        m_controllerData[action].Add(key, value);
    }
    public void AddParam(object key,object value)
    {
        Hashtable param = m_controllerData[action_name];
        if (param.Contains(key))
        {
            param.Remove(key);
        }
        param.Add(key, value);
    }
    private Regex actionRegex=new Regex("action");
    public void SetParam(Hashtable userData)
    {
        // Replaces the current action's table; action_execute still adds "action_param" to the
        // replacement before rendering.
        m_controllerData[action_name] = userData;
    }
    public void ClearParam()
    {
        m_controllerData[action_name].Clear();
    }
}
