namespace MireTec.Models
{
    public class EntUser
    {
        // Login writes INLINE, logout OFFLINE.
        public enum UserState
        {
            OFFLINE = 0,
            INLINE = 1
        }
    }
}
