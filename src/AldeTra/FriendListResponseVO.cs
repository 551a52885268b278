/*
 * Friend list response; sucess is true only for code 0.
 */
namespace AldeTra {
	public class FriendListResponseVO
	{
		public int code;
        public OpponentVO[] data;

        public bool sucess
        {
            get { return code == 0; }
        }
    }
}
