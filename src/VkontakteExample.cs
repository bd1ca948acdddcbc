/*
 * Demonstrates the VK wrapper: each public method calls one VK operation and writes its outcome to
 * a text label. Results arrive through callbacks that overwrite or append to the label, so the
 * label shows only the latest operation.
 */
using UnityEngine;
using System.Collections.Generic;
using RalmeNex.VKontakte;

public class VkontakteExample : MonoBehaviour {
	
	public UnityEngine.UI.Text textMessage;

	//Initialize VK
	public void VKInit() {
		VK.Init(result => {
			
			string str = string.Format(
				"state: {0} \n", result.state.ToString());
			
			// An error replaces the state line instead of adding to it.
			if(result.error != null)
			{
				str = string.Format(
					"errorCode: {0} \n "+
					"errorDescription: {1} \n "+
					"errorFailureReason: {2} \n", 
					result.error.code, 
					result.error.description,
					result.error.failureReason);
			}
			textMessage.text = str;
		});
	}
	
	//Login to VK
	public void VKLogin() {
		VK.Login(result => {
			
			if(result.user != null)
			{
				textMessage.text = "user: " + result.user.first_name + "\n";
			} else {
				// Clearing the label here lets the token and error lines below append only to this
				// login's output.
				textMessage.text = string.Empty;
			}
			
			if(result.token != null)
			{
				textMessage.text += "AccessToken: " + result.token.accessToken + "\n " +
					"expiresIn:" + result.token.expiresIn +
					"\n";
			}
			
			if(result.error != null)
			{
				// The error is appended after any user and token lines.
				textMessage.text += "Error: " + result.error.code + ":" + result.error.failureReason;
			}
			
		});
	}

	//Send request
	//Joining our group
	public void VKSendRequest() {
		string method = "groups.join";
		System.Collections.Generic.Dictionary<string,string> parameters = new Dictionary<string, string>();
		parameters.Add("group_id","78616012");
		parameters.Add("not_sure","0");
		
		// Error is checked first, so a result carrying both an error and a response shows the
		// error.
		VK.API(method,parameters,result=>
		{
			if(result.error != null)
			{
				textMessage.text = "Error: " + result.error.code + ":" + result.error.failureReason;
			} 
			else if( result.response != null)
			{
				textMessage.text = "Request completed";
			} 
			else 
			{
				// Reached when the callback gets neither an error nor a response.
				textMessage.text = "Something was wrong - no response, no errors";
			}
		});
	}
	
	//Logout from VK
	public void VKLogout() {
		VK.Logout( () => {
			textMessage.text = "Logout complete";
		});
	}

	//Check logged in state
	public void VKCheckLoggedIn() {
		// Reads the flag directly, with no callback.
		textMessage.text = VK.IsLoggedIn ? "Logged In" : "Not Logged In";
	}
	
}
