using UnityEngine;
using UnityEngine.UI;
using MelvovexUtils;

public class TirajaGraphic : MonoBehaviour
{
    const float swapTime = 1; //intervalo entre piscadas lentas (botão)
    const float fadeTime = 0.15f; //intervalo entre piscadas rápidas (botão)

    public int index; //posição do tiraja
    public Color normal;
    public Color dark;
    public Image main;
    public Image shadow;
    public RectTransform[] content; //como vou forçar layoutelements para atualizarem antes de um size fitter...
    public bool big;

    //calcular qual cor exibir com base na hora
    float GetTirajaProg()
    {
        // The blink period is 1 second: the first half returns 1 (main half-darkened) and the
        // second half returns 0.
        float prog = (Time.time % swapTime) / swapTime;
        return prog < 0.5f ? 1 : 0;
    }

    //Colorir teste graficamente
    void Setup(bool _button)
    {
        shadow.color = _button ? dark : normal;
        // A button squashes main vertically, to 0.95 when big and 0.9 otherwise.
        main.transform.localScale = new Vector3(1,_button ? big ? 0.95f : 0.9f : 1,1);
        if(_button)
        {
            main.color = Color.Lerp(normal,Color.Lerp(normal,dark,0.5f),GetTirajaProg());
        }
        else
        {
            main.color = normal;
        }
        GetComponent<Button>().enabled = _button;
    }

    //Verificar Mudanca graficamente
    void Update()
    {
        // Check runs before isButton is read, so changes made in Check show up the same frame.
        // index must be valid in tirajas.
        TirajasControl.instance.tirajas[index].Check();
        Setup(TirajasControl.instance.tirajas[index].isButton);
    }
}
