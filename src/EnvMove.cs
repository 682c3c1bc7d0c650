using DltFramework;
using UnityEngine;

/// <summary>
/// 设备微调: the fine-tuning view that the hand menu toggles; its object is also the "EnvMove" entity that
/// the palm shows and hides.
/// </summary>
[RequireComponent(typeof(BaseWindowGenerateScripts))]
public class EnvMove : BaseWindow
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
