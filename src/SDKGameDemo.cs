/*
 * Drives a native SDK from Unity on Android: it initializes on Start, exits on OnDestroy, and each
 * OnGUI pass draws Init and Pay buttons, the purchased text and a scrollable button per product
 * from SDKUnityCore.getProductList(). Each SDK call receives a string dictionary serialized to
 * JSON with MiniJSON. On other platforms, init, exit and the top Pay button log and return without
 * calling the SDK.
 */
using UnityEngine;
using MiniJSON;
using System.Collections.Generic;

public class SDKGameDemo : MonoBehaviour {
	/// <summary>
	/// Static and shown under the Purchased label on every GUI pass; this class only reads it.
	/// </summary>
	public static string purchased = string.Empty;

	public Vector2 scrollPosition;

	public Texture2D texture2D;

	void Start () {
		initSDK();
	}
	
	void Update () {
	
	}

	void OnDestroy() {
		exitSDK();
	}

	void initSDK() {
		Debug.Log("Start InitSDK!");
		if (Application.platform != RuntimePlatform.Android) {
			return ;
		}
		string appId = "000000001";
		var para = new Dictionary<string, string>();
		para.Add(SDKUnityProtocolKeys.APP_ID, appId);

		string jsonParams = Json.Serialize(para);
		SDKUnityCore.init(jsonParams);
	}

	void exitSDK() {
		Debug.Log("Exit!");
		if (Application.platform != RuntimePlatform.Android) {
			return ;
		}
		SDKUnityCore.exitSDK();
	}

	void OnGUI() {
		GUI.skin.label.fontSize = 20;
		GUI.skin.button.fontSize = 20;
		GUILayout.BeginVertical();
		GUILayout.Space(10);
		GUILayout.BeginHorizontal();
		GUILayout.Space(10);

		if (GUILayout.Button("Init", GUILayout.Width(200), GUILayout.Height(50))) {
			initSDK();
		}

		GUILayout.Space(10);
		if (GUILayout.Button("Pay", GUILayout.Width(200), GUILayout.Height(50))) {
			Debug.Log("Start Pay!");
			if (Application.platform != RuntimePlatform.Android) {
				return ;
			}

			string appName = "unity demo";
			var para = new Dictionary<string, string>();
			para.Add(SDKUnityProtocolKeys.APP_NAME, appName);

			string jsonParams = Json.Serialize(para);

			SDKUnityCore.pay(jsonParams);
		}

		GUILayout.EndHorizontal();
		GUILayout.Space(10);

		GUILayout.BeginHorizontal();
		GUILayout.Space(50);

		GUILayout.BeginVertical();
		GUILayout.Space(10);

		// Half the screen less a margin, e.g. 1280 wide gives 580 for labels and the scroll view.
		int width = Screen.width/2 - 60;
		GUILayout.Label("Purchased：", GUILayout.Width(width));
		GUILayout.Space(10);
		GUILayout.Label(purchased, GUILayout.Width(width));

		GUILayout.EndVertical();

		// Fetched on every OnGUI pass; an empty or null list hides the store section.
		var productList = SDKUnityCore.getProductList();

		GUILayout.Space(10);
		if (productList != null && productList.Count > 0) {
			GUILayout.BeginVertical();
			GUILayout.Label("Products Store");
			GUILayout.Space(10);
			// Kept in a field so the scroll offset survives between GUI passes.
			scrollPosition = GUILayout.BeginScrollView (scrollPosition, GUILayout.Width(width), GUILayout.Height(Screen.height*2/3));

			foreach (Product product in productList) {
				// Unlike the top Pay button, this adds the product id to the request.
				if (GUILayout.Button(product.name, GUILayout.Width(width - 50), GUILayout.Height(50))) {
					var para = new Dictionary<string, string>();
					para.Add(SDKUnityProtocolKeys.APP_NAME, "unity demo");
					para.Add(SDKUnityProtocolKeys.PRODUCT_ID, product.id);
					
					string jsonParams = Json.Serialize(para);

					SDKUnityCore.pay(jsonParams);
				}
			}

			GUILayout.EndScrollView ();
			GUILayout.EndVertical();
		}

		GUILayout.EndHorizontal();

		GUILayout.EndVertical();
	}
}
