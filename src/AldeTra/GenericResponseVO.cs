/*
 * Response with a raw string payload; sucess holds only for code 0.
 */
namespace AldeTra
{
    public class GenericResponseVO
    {
        public int code;
        public string data;
        public bool sucess
        {
            get { return code == 0; }
        }
    }
}
