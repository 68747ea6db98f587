/*
 * Keeps one object alive across scene loads by destroying later copies, and quits the application
 * on Escape.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class Music : MonoBehaviour
{
    public static Music music;    // Start is called before the first frame update
    void Start()
    {
        // A copy in a newly loaded scene finds the kept instance already set and removes itself.
        if (music!= null)
        {
            Destroy(this.gameObject);
        }
        else
        {
            music = this;
            DontDestroyOnLoad(this.gameObject);
            print("nodestroypls");
        }
    }
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}
