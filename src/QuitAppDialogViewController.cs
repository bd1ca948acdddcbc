/*
 * Dialog whose quit button closes the application with Application.Quit.
 */
using UnityEngine;

public class QuitAppDialogViewController : UIViewController
{
	public void OnQuitBtn()
	{
		Application.Quit();
	}
}
