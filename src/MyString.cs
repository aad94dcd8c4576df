/// <summary>
/// Groups two constant message strings as static text for other code.
/// </summary>
class MyString
{
    public const string NOT_ALLOW = "不允许当前操作";
    public const string CONFIRM_QUIT = "是否退出应用程序";
}
