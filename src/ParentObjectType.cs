/*
 * Numbers the kinds of object that can identify a parent, starting from zero.
 */
namespace CaoProv.Amazon.AWSS3
{
    /// <summary>
    /// 親を特定するオブジェクトの種類
    /// </summary>
    public enum ParentObjectType
    {
        Controller = 0
        ,Task = 1
        ,Robot = 2
        ,Extension = 3
        ,File = 4
    }
}
