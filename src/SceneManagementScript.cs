/*
 * Button handlers that switch to the Game, Menu or GameWon scene or quit. Starting a game first
 * empties any existing job queue.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneManagementScript : MonoBehaviour
{
	public void LoadGame()
	{
		if (JobQueue.Instance != null)
		{
			JobQueue.Instance.Clear();
		}
		SceneManager.LoadScene("Game");
	}

	public void LoadMenu()
	{
		SceneManager.LoadScene("Menu");
	}

	public void LoadWin()
	{
		SceneManager.LoadScene("GameWon");
	}

	public void Exit()
	{
		Application.Quit();
	}
}
