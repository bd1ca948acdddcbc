/*
 * Loads the VK plugin example scene: with no account file, login fails with the cancel error.
 * After a VK account is written, init, login and the send-request call succeed, and the request's
 * id shows up in VKStandIn.Groups.
 */
using RalmeNex.VKontakte;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The VK plugin example screen on the VK stand-in.
public class VkontakteExampleTests : GameTest
{
    static string Message
    {
        get { return GameObject.Find("VkontakteExample").GetComponent<VkontakteExample>().textMessage.text; }
    }

    [Fact]
    public void Example_InitLoginAndJoinGroup_OrLoginError()
    {
        // The scenes must be registered before LoadScene, and one frame runs so the scene is
        // loaded.
        Scenes.Register();
        SceneManager.LoadScene("VkontakteExample");
        Host.RunFrame();
        Call("VkontakteExample", "VKLogin");
        Assert.Equal("Error: -1:The user cancelled the login", Message);

        WriteAccount("{\"vk\":{\"id\":7,\"first_name\":\"Ann\"}}");
        Call("VkontakteExample", "VKInit");
        Assert.Equal("state: VKAuthorizationInitialized \n", Message);
        Call("VkontakteExample", "VKLogin");
        Assert.Equal("user: Ann\nAccessToken: vk-stand-in:7\n expiresIn:86400\n", Message);
        Call("VkontakteExample", "VKSendRequest");
        Assert.Equal("Request completed", Message);
        Assert.Contains("78616012", VKStandIn.Groups);
    }
}
