/*
 * The add-in entry point that records every hook ArcGIS passes to Initialize, so other code can
 * look one up by type. The first instance becomes the shared static manager, and later Initialize
 * calls add any new hook to that manager's list. GetHook returns the first hook of the requested
 * type, or null when there is none or after Shutdown.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Desktop.AddIns;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;
using BririTix;


namespace Quaderex.Internal
{
  [System.Diagnostics.DebuggerNonUserCode, StartupObject]
  public sealed class AddInStartupObject : AddInEntryPoint
  {
    #region class data
    static AddInStartupObject _sAddInHostManager;
    List<object> m_addinHooks = null;
    #endregion

    [EditorBrowsable(EditorBrowsableState.Never)]
    public AddInStartupObject()
    {
    }

    [DebuggerNonUserCode, EditorBrowsable(EditorBrowsableState.Never)]
    protected override bool Initialize(object hook)
    {
      // Returns true only for the instance that becomes the manager.
      bool firstTimeThrough = (_sAddInHostManager == null);
      if (firstTimeThrough)
      {
        _sAddInHostManager = this;
        m_addinHooks = new List<object>();
        m_addinHooks.Add(hook);
      }
      else
      {
        // Hooks already in the list are not added again.
        if (!_sAddInHostManager.m_addinHooks.Contains(hook))
          _sAddInHostManager.m_addinHooks.Add(hook);
      }
      return firstTimeThrough;
    }

    [EditorBrowsable(EditorBrowsableState.Never), DebuggerNonUserCode]
    protected override void Shutdown()
    {
      // Clearing the static field makes GetHook return null afterwards, and the next Initialize
      // starts over with a new manager.
      _sAddInHostManager = null;
      m_addinHooks = null;
    }

    #region private methods
    [DebuggerNonUserCode, EditorBrowsable(EditorBrowsableState.Never)]
    internal static T GetHook<T>() where T : class
    {
      if (_sAddInHostManager != null)
      {
        foreach (object o in _sAddInHostManager.m_addinHooks)
        {
          // The first matching hook in insertion order wins.
          if (o is T)
            return o as T;
        }
      }
      return default(T);
    }

    public static AddInStartupObject GetThis()
    {
      return _sAddInHostManager;
    }
    #endregion
  }
}
#pragma warning restore 1591
