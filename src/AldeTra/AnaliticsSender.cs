using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

namespace AldeTra {
	/// <summary>
	/// Sample class sends some analitics to Unity Analitics portal.
	/// </summary>
	public class AnaliticsSender : MonoBehaviour {

		public bool sendAnaliticsTest;

		private ApplicationDescription _data;

		/// <summary>
		/// On this method we get the reference to the Application with "Descriptor".
		/// </summary>
		private void Awake() {
			// Expects a Resources asset named Descriptor of this type; otherwise _data stays null
			// and the test send fails.
			_data = Resources.Load("Descriptor") as ApplicationDescription;
		}

	    // Use this for initialization
	    void Start () {
	        
	    }
	    
		/// <summary>
		/// TEST ANALITICS USAGE
		/// </summary>
	    void Update () {
	        // Ticking the flag in the inspector sends one event, then it resets itself.
	        if(sendAnaliticsTest){
	            doAnaliticsTest();
	            sendAnaliticsTest = false;
	        }
	    }

		/// <summary>
		/// Basic usage of Uniyt Analitics. Optional.
		/// </summary>
	    void doAnaliticsTest()
	    {
	        string eventName = "unityTest";
	        Dictionary<string,object> data = new Dictionary<string, object>();
	        data.Add("source","framework");
	       

            data.Add("project", _data.FullName);
	        data.Add("client", _data.Client);
	        data.Add("version", "version "+_data.Version+"\n"+_data.Copyright);

	        
	        sendAnalitics(eventName,data);
	    }

		/// <summary>
		/// Sends the analitics with data to a custom event.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="data">Data.</param>
		public static void sendAnalitics(string name,Dictionary<string,object> data){
			Analytics.CustomEvent(name, data);
		}
	}
}
