/*
 * Names object pools with string constants; Bullet is the only one.
 */
namespace Defination
{
    public class ObjectPoolNameDef
    {
        public const string Bullet = "Bullet";
    }
}
