/*
 * At startup, fills this object's text component with a fixed message that shows the persistent
 * data path, where saves and textures are kept.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SaveFolder : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        transform.GetComponent<TMP_Text>().text = "This is coming later\n\n\n For now your save and textures path is:\n" + Application.persistentDataPath + "\n\n\n Here you can change the textures of the game, delete presets and add levels\n If you want the old textures back just delete the textures.\n\n\nYou need to look at the target block and click to switch the on and off blocks";
    }
}
