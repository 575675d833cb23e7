using System;

/// <summary>
/// 提示框(Error 界面)的按钮样式，作为 "status" 传给 Error:action_open
/// </summary>
public enum DialogBoxStatus
{
    CONFORM_AND_CANCEL = 1,  // 确认和取消两个按钮
}
