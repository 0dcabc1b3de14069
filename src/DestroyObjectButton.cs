/*
 * Escape shows the target object and releases and unlocks the cursor. OcultarObjeto hides the same
 * object, and FecharJogo quits the application.
 */
using UnityEngine;

public class DestroyObjectButton : MonoBehaviour
{
    public GameObject objetoParaOcultar;

    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)){
            MostrarObjeto();
        }
    }

    public void OcultarObjeto()
    {
        if (objetoParaOcultar != null)
        {
            objetoParaOcultar.SetActive(false);
        }
    }

    public void MostrarObjeto()
    {
       if (objetoParaOcultar != null)
       {
        // The cursor is changed only when a target object is assigned.
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
        objetoParaOcultar.SetActive(true);
       }
    }

    public void FecharJogo()
    {
        // Application.Quit has no effect inside the editor.
        Application.Quit(); // fecha o build
    }
}
