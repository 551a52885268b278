/*
 * Shows a training-ranking row from a position, a club name and a goals string, each written
 * straight into its text.
 */
using UnityEngine;
using UnityEngine.UI;


namespace AldeTra {
public class RankTrainingItem : MonoBehaviour {
	
	public Text rank, club, value;

   	public void SetData(int position,string clubName, string goals){
   		rank.text = position+"";
		club.text = clubName;
		value.text = goals;
   	}


  
 
}
}
