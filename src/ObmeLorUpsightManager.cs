using UnityEngine;

public class ObmeLorUpsightManager : MonoBehaviour
{
	private const string APP_TOKEN = "YOUR_APP_TOKEN";
	private const string APP_SECRET = "YOUR_APP_SECRET";
	private const string GOOGLE_CLOUD_MESSAGING_PROJECT_NUMBER = "YOUR_GCM_PROJECT_NUMBER";
	
	private void Start()
	{
		// Initialise first, before any of the Upsight requests below.
		Upsight.init(APP_TOKEN, APP_SECRET, GOOGLE_CLOUD_MESSAGING_PROJECT_NUMBER);
		
		//IMPORTANT: Request an app open for session start tracking
		Upsight.requestAppOpen();
		
		//OPTIONAL: Register for push notifications. Please refer to upsight.com/docs for push notification requirements.
		Upsight.registerForPushNotifications();
		
		//Example of preloading image content directly from Upsight
		Upsight.preloadContentRequest("mainmenu", null);
	}
	
	/// <summary>
	/// Unity passes false when the app resumes, so a session is opened only on resume, never on
	/// pause.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		if(!pauseStatus)
		{
			//IMPORTANT: Track session start time upon resume (not regular app open)
			Upsight.requestAppOpen();
		}
	}	
}
