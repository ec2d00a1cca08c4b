/*
 * Polls the device's network reachability every two seconds and raises OnInternetConnect or
 * OnInternetDisconnect only when the state flips, starting from not connected.
 */
using System;
using System.Collections;
using UnityEngine;

public class InternetManager : MonoBehaviour {

	public event Action OnInternetConnect;
	public event Action OnInternetDisconnect;

	private bool connected;

	// Use this for initialization
	void Awake () {
		connected = false;
	}

	void Start () {
		StartCoroutine(InternetCheck());
	}

	public bool IsConnected()
	{
		return connected;
	}

	private IEnumerator InternetCheck()
	{
		while (true) {

			// Reachability only reports that some network is available, not that a server answers.
			bool success = Application.internetReachability != NetworkReachability.NotReachable;

			if(!success)
			{
				if(connected)
				{
					connected = false;
					if(OnInternetDisconnect != null)
						OnInternetDisconnect();
				}
			}
			else
			{
				if (!connected) {
					
					connected = true;
					if(OnInternetConnect != null)
						OnInternetConnect();
				}
			}
			yield return new WaitForSeconds(2f);
		}
	}
}
