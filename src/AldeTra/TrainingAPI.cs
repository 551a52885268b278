/*
 * Gets training stats for the user and in general from the MossPQ service. Each method passes the
 * caller's callback through.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace AldeTra
{
    public class TrainingAPI
    {
        private MossPQ _moss;
        
        public TrainingAPI()
        {
            _moss = Core.main.moss;

        }
        
        public void GetTrainingUserStats(Action<TrainingStatsUserResponseVO> callback)
        {
            _moss.TrainingStatsUser(callback);
        }
        public void GetTrainingStats(Action<TrainingStatsResponseVO> callback)
        {
            // This reads Core.main.moss when called instead of using the cached _moss, so it picks
            // up any service Core.main holds at that moment.
            Core.main.moss.TrainingStats(callback);
        }
		
    }
}
