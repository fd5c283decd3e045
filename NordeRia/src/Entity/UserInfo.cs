/*
 * Empty class with only a parameterless constructor; it holds no data.
 */
namespace NordeRia.Entity
{
    public class UserInfo
    {
        public UserInfo() { }
    }
}
