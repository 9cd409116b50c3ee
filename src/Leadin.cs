/*
 * Shows the company logo with both publisher logos hidden, plays a sound one second later, then
 * loads the StartGame scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Leadin : MonoBehaviour
{
    public GameObject companyLogo;
    public GameObject publishLogo;
    public GameObject publishLogoMP4;

    // Start is called before the first frame update
    void Start()
    {
        // Runs as a coroutine so the waits span frames instead of blocking Start.
        StartCoroutine(Show());
    }

    IEnumerator Show()
    {
        companyLogo.SetActive(true);
        publishLogo.SetActive(false);
        publishLogoMP4.SetActive(false);
        yield return new WaitForSeconds(1);
        SoundController.Instance.PlaySound("Effect/UI/companySound");
        yield return new WaitForSeconds(1.5f);
        // Loaded about 2.5 seconds after Start (1 plus 1.5).
        SceneManager.LoadScene("StartGame");
    }
}
