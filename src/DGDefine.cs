public class DGDefine
{
}
