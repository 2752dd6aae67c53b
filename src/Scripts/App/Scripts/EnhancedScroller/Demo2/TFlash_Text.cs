/// <summary>
/// 閃爍的文字。
/// </summary>
public class TFlash_Text : TFlash_Image
{
}
