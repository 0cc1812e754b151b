/*
 * Switches between building and playing, and handles pausing, the inventory, the settings scene
 * and saving through the LoadWorld reference. Start finds the builder, player and camera rig by
 * child index 0, 1 and 2, and Update checks children of child 3 before acting on Escape, so the
 * hierarchy order must be kept. Pause and the inventory both set Time.timeScale to 0 and free the
 * cursor. The P key, the E key and PlayerLook treat a timeScale of exactly 1 as play running.
 * Save, Load and the Z key act only while building; otherwise a warning shows for two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class MenuFunctions : MonoBehaviour
{
    public TMP_Text dj_txt;

    public bool paused;
    public bool Building = true;

    /// <summary>
    /// Block IDs of the nine hotbar slots; Raycast indexes this with its one-based selected slot
    /// minus one.
    /// </summary>
    public int[] slots = new int[9];

    public GameObject pausescreen;
    public GameObject croshair;
    public GameObject Inventory;
    public GameObject cube;
    private GameObject Builder;
    private GameObject Player;
    private GameObject cameraPosition;
    private PlayerLook camera;
    public Grapple grapple;
    public TMP_Text buttontext;
    public GameObject blockText;
    public LoadWorld world;
    public Settings settings;
    public PlayerMovement pm;
    private bool settingsLoaded;
    public bool inventoryenabled;

    public GameObject WarningText;
    // Start is called before the first frame update
    void Start()
    {
        Builder = transform.GetChild(0).gameObject;
        Player = transform.GetChild(1).gameObject;
        cameraPosition = transform.GetChild(2).gameObject;
        camera = transform.GetChild(2).GetChild(0).GetComponent<PlayerLook>();
        // SwitchPlayer flips Building first, so setting it true here makes the call enter play
        // mode in playmodes 1 and 2.
        if (world.playmode == 1 || world.playmode == 2)
        {
            Building = true;
            SwitchPlayer();
        }
        // In playmode 2 the jump label is left unset, and Update also disables the P and Z keys.
        if (world.playmode != 2)
        {
            if (world.doublejumpON)
            {
                dj_txt.text = "Double jump";
            }
            else
            {
                dj_txt.text = "Single jump";
            }
        }
    }

    /// <summary>
    /// Flips Building, then points the camera rig's orientation and follow target at the active
    /// body, using child 0 of each body as the camera anchor and child 1 as its orientation.
    /// </summary>
    public void SwitchPlayer()
    {
        Building = !Building;
        if (Building)
        {
            // Each body is placed where the other one was, so switching keeps the position.
            Builder.transform.position = Player.transform.position;
            cube.SetActive(true);
            blockText.SetActive(true);
            cameraPosition.transform.GetComponentInChildren<PlayerLook>().orientation = Builder.transform.GetChild(1);
            cameraPosition.GetComponent<MoveCamera>().cameraPosition = Builder.transform.GetChild(0);
            Player.SetActive(false);
            Builder.SetActive(true);
            // Any grapple is released before the player is disabled, so no joint is left on it
            // while building.
            grapple.StopGrapple();
            pm.ReAddClouds();
            world.playmode = 0;
            world.Alltargets();
            buttontext.text = "Test";
        }
        else
        {
            world.targetmode = true;
            world.HitTarget();
            cube.SetActive(false);
            blockText.SetActive(false);
            Player.transform.position = Builder.transform.position;
            Player.GetComponent<PlayerMovement>().resetMovement();
            cameraPosition.transform.GetComponentInChildren<PlayerLook>().orientation = Player.transform.GetChild(1);
            cameraPosition.GetComponent<MoveCamera>().cameraPosition = Player.transform.GetChild(0);
            Player.SetActive(true);
            Builder.SetActive(false);
            if (buttontext != null) buttontext.text = "Build";
        }
    }

    /// <summary>
    /// Restarts a run: from building it switches to play, otherwise it repeats the targetmode and
    /// HitTarget calls SwitchPlayer makes on entering play. Pause is toggled, so this suits the
    /// pause screen, and the player is then sent to its start position.
    /// </summary>
    public void PLayFromStart()
    {
        pm.ReAddClouds();
        if (Building)
        {
            SwitchPlayer();
        }
        else
        {
            world.targetmode = true;
            world.HitTarget();
        }
        Pause();
        Player.GetComponent<PlayerMovement>().StartPosition();
    }

    void Update()
    {
        // Escape is ignored while child 3's children 0 or 3 are active or the inventory is open;
        // with the settings scene loaded it closes that scene instead of toggling pause.
        if (Input.GetKeyDown(KeyCode.Escape) && !transform.GetChild(3).GetChild(0).gameObject.active && !transform.GetChild(3).GetChild(3).gameObject.active && !inventoryenabled)
        {
            if (!settingsLoaded)
            {
                Pause();
            }
            else
            {
                NoSettingsMenu();
            }
        }
        // Requiring timeScale 1 keeps P from switching while paused or while the inventory is
        // open.
        if (Input.GetKeyDown(KeyCode.P) && Time.timeScale == 1f && world.playmode != 2)
        {
            SwitchPlayer();
        }

        // E opens the inventory only when building and unpaused; once it is open timeScale is 0,
        // so the first test fails and the second branch lets E or Escape close it.
        if (Input.GetKeyDown(KeyCode.E) && Building && Time.timeScale == 1f)
        {
            inventory();
        } else 
        if (Input.GetKeyDown(KeyCode.E) || Input.GetKeyDown(KeyCode.Escape))
        {
            if (inventoryenabled && Building)
            {
                inventory();
            }
        }

        if (world.playmode != 2)
        {
            if (Input.GetKeyDown(KeyCode.Z))
            {
                if (Building)
                {
                    world.Save();
                }
                else
                {
                    WarningText.SetActive(true);
                    StartCoroutine(DeactivateWarning());
                }
            }
        }
    }

    public void Save()
    {
        if (Building)
        {
            world.Save();
            print("☺ Building");
        } else
        {
            WarningText.SetActive(true);
            StartCoroutine(DeactivateWarning());
        }
    }

    public void Load()
    {
        if (Building)
        {
            world.Load();
        }
        else
        {
            WarningText.SetActive(true);
            StartCoroutine(DeactivateWarning());
        }
    }

    /// <summary>
    /// Toggles the pause state, freezing time and freeing the cursor when paused, and restoring
    /// both when resumed.
    /// </summary>
    public void Pause()
    {
        paused = !paused;
        if (paused)
        {
            Time.timeScale = 0f;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            pausescreen.SetActive(true);
            croshair.SetActive(false);
        }
        else
        {
            Time.timeScale = 1f;
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
            pausescreen.SetActive(false);
            croshair.SetActive(true);
        }
    }

    public void inventory()
    {
        if (!inventoryenabled)
        {
            Time.timeScale = 0f;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            Inventory.SetActive(true);
            inventoryenabled = true;
        }
        else
        {
            inventoryenabled = false;
            Time.timeScale = 1f;
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
            Inventory.SetActive(false);
        }
    }

    /// <summary>
    /// The world is saved before leaving, and timeScale is reset because a paused 0 would otherwise
    /// carry into the loaded menu scene.
    /// </summary>
    public void Quit()
    {
        world.Save();
        Time.timeScale = 1f;
        SceneManager.LoadScene("Main menu");
    }

    /// <summary>
    /// The settings scene is loaded additively over this one, and settingsLoaded makes the next
    /// Escape call NoSettingsMenu.
    /// </summary>
    public void settingsmenu()
    {
        settingsLoaded = true;
        pausescreen.SetActive(false);
        SceneManager.LoadScene("Settings", LoadSceneMode.Additive);
    }

    /// <summary>
    /// Unloads the settings scene, shows the pause screen again and has PlayerLook re-read the
    /// sensitivity from PlayerPrefs so a changed value takes effect.
    /// </summary>
    public void NoSettingsMenu()
    {
        settingsLoaded = false;
        pausescreen.SetActive(true);
        settingsLoaded = !SceneManager.UnloadScene("Settings");
        settingsLoaded = false;
        camera.ReadSettingsFile();
    }

    public void doublejumpToggle()
    {
        world.doublejumpON = !world.doublejumpON;
        if (world.doublejumpON)
        {
            dj_txt.text = "Double jump";
        } else
        {
            dj_txt.text = "Single jump";
        }
    }

    public void resetRecord()
    {
        world.besttime = -1;
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so this does not finish while timeScale is 0.
    /// </summary>
    IEnumerator DeactivateWarning()
    {
        yield return new WaitForSeconds(2f);
        WarningText.SetActive(false);
    }
}
