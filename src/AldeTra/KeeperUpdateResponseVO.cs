/*
 * Keeper change response; rawData rebuilds the new credits and keeper id as JSON-style text.
 */
using System;
namespace AldeTra
{
    public class KeeperUpdateResponseVO
    {
        public int code;
        public KeeperUpdateVO data;
        public bool sucess
        {
            get { return code == 0; }
        }

        public string rawData
        {
            get
            {
                // Credits 300 and keeper 4 give {"_model": {"credits":300,"id_keeper":4}}; data
                // must be non-null.
                return "{\"_model\": {\"credits\":" + data.credits + ",\"id_keeper\":"+data.id_keeper+"}}";
            }
        }
    }

    [Serializable]
    public class KeeperUpdateVO
    {
        public int credits;
        public int id_keeper;
    }
}
