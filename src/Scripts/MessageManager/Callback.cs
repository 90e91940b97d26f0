/// <summary>
/// 无参数的消息回调
/// </summary>
public delegate void Callback();
