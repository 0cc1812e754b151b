using UnityEngine;
using System;

/// <summary>
/// Shows piracyScreen when the local date is after expireDate.
/// </summary>
public class PiracyProtection : MonoBehaviour
{
    public GameObject piracyScreen;

    /// <summary>
    /// The Vector3 holds day in x, month in y and year in z. Components are floats compared with
    /// parsed ints.
    /// </summary>
    public Vector3 expireDate = new Vector3(1, 4, 2022);//day, month, year

    private void Start()
    {
        DateTime fecha = DateTime.UtcNow;
        fecha = fecha.ToLocalTime();
        // The dd-MM-yyyy format gives the split order day [0], month [1], year [2] used below.
        string actualDate = fecha.ToString("dd-MM-yyyy");

        if (expireDate.z < int.Parse(actualDate.Split('-')[2]))//a later year shows the expiry screen
        {
            piracyScreen.SetActive(true);
        }
        else if (expireDate.z == int.Parse(actualDate.Split('-')[2]) && expireDate.y < int.Parse(actualDate.Split('-')[1]))//same year but a later month shows the expiry screen
        {
            piracyScreen.SetActive(true);
        }
        else if (expireDate.z == int.Parse(actualDate.Split('-')[2]) && expireDate.y == int.Parse(actualDate.Split('-')[1]) && expireDate.x < int.Parse(actualDate.Split('-')[0]))//same year and month but a later day shows the expiry screen
        {
            piracyScreen.SetActive(true);
        }
    }

    void Update()
    {

    }
}
