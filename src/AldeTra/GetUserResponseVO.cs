/*
 * User fetch response that reuses the login payload type for its data.
 */
namespace AldeTra
{
    public class GetUserResponseVO
    {
        public int code;
        public LoginResponseVO data;
    }
}
