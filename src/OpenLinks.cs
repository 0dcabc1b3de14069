/*
 * Opens a fixed Instagram profile page through the platform's URL handler.
 */
using UnityEngine;

public class OpenLinks : MonoBehaviour
{
    public void OpenInstagram()
    {
        Application.OpenURL("https://www.instagram.com/exemplo_oficial/");
    }
}
