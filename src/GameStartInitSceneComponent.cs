/*
 * On start, resolves the type named by viewType with Type.GetType and passes it to V_ShowView; the
 * private helper reflects over BaseWindow's assembly for window class names.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DltFramework;
using UnityEngine;

public class GameStartInitSceneComponent : SceneComponent
{
    [SerializeField]
    public string viewType;

    public override void StartComponent()
    {
        var type = Type.GetType(viewType);
        V_ShowView(type);
    }

    private IEnumerable<string> GetViewListOfBaseWindow()
    {
        var assembly = typeof(BaseWindow).Assembly;
        var types = assembly.GetTypes();
        var viewList = new List<string>();
        foreach (var t in types)
        {
            // Only direct subclasses of BaseWindow pass this test; a class deriving from another
            // window class is skipped, and the collected names are short names without a
            // namespace.
            if (t.BaseType == typeof(BaseWindow) &&
                t != typeof(BaseWindow) &&
                t != typeof(BaseWindowGenerateScripts) &&
                t != typeof(BaseWindowTemplate) &&
                t != typeof(ChildBaseWindow) &&
                t != typeof(SingletonBaseWindow<>))
            {
                viewList.Add(t.Name);
            }
        }

        return viewList;
    }

    public override void EndComponent()
    {
    }
}
