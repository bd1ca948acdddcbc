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
			
			// If there is an error, the error details replace the state line.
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
		VK.Login(msg2 => {
			
			if(msg2.user != null)
			{
				textMessage.text = "user: " + msg2.user.first_name + "\n";
			} else {
				// Clears old text so the appends below start fresh.
				textMessage.text = string.Empty;
			}
			
			if(msg2.token != null)
			{
				textMessage.text += "AccessToken: " + msg2.token.accessToken + "\n " +
					"expiresIn:" + msg2.token.expiresIn +
					"\n";
			}
			
			if(msg2.error != null)
			{
				textMessage.text += "Error: " + msg2.error.code + ":" + msg2.error.failureReason;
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
		
		VK.API(method,parameters,msg3=>
		{
			// An error takes precedence over any response.
			if(msg3.error != null)
			{
				textMessage.text = "Error: " + msg3.error.code + ":" + msg3.error.failureReason;
			} 
			else if( msg3.response != null)
			{
				textMessage.text = "Request completed";
			} 
			else 
			{
				// Covers a reply with neither an error nor a response.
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
		textMessage.text = VK.IsLoggedIn ? "Logged In" : "Not Logged In";
	}
	
}
