using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneReset : MonoBehaviour
{
	// Use this for initialization
	void Start(){ }
	
	// Update is called once per frame
	void Update()
	{
		// Pressing T reloads the active scene from its start.
		if(Input.GetKeyDown(KeyCode.T))
		{
			SceneManager.LoadScene(SceneManager.GetActiveScene().name);
		}
	}
}
