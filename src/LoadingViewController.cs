/*
 * Holds the screen during loading: pushed to start, popped to finish, with back ignored.
 */
using UnityEngine;

public class LoadingViewController : UIViewController
{
	public void StartLoading()
	{
		navigationController.Push(this);
	}

	public void FinishLoading()
	{
		navigationController.Pop();
	}

	public override void Back()
	{
	}
}
