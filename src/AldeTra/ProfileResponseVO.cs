/*
 * Profile response with user profile data; sucess is true only for code 0.
 */
namespace AldeTra
{
    public class ProfileResponseVO
    {
        public int code;
        public UserProfileVO data;
        public bool sucess
        {
            get { return code == 0; }
        }
    }
}
