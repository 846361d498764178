/*
 * Base for every tiraja: subclasses override click, per-frame check and refresh, and set isButton
 * to say whether they act as a button.
 */
using UnityEngine;
using MelvovexUtils;

//classe base onde vive logica do tiraja
public class Tiraja : MonoBehaviour
{
    public bool isButton;

    public virtual void DoClick()
    {

    }

    //Atualizar
    public virtual bool Refresh(bool _first,bool _priority = false)
    {
        isButton = false;
        return true;
    }

    public virtual void Check()
    {

    }

    public virtual void Update()
    {
        if(isButton)
        {

        }
    }
}
