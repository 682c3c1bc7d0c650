using DltFramework;
using UnityEngine;

/// <summary>
/// 场景加载中: the loading view, shown while the next scene loads; it goes with its scene.
/// </summary>
[RequireComponent(typeof(BaseWindowGenerateScripts))]
public class SceneAssetBundleLoad : BaseWindow
{
    public override void Init()
    {
    }

    protected override void InitView()
    {
    }

    protected override void InitListener()
    {
    }
}
