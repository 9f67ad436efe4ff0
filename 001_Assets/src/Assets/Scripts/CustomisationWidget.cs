/*
 * Holds one layer row's UI references (icon, texts, colour picker, copy/delete/select buttons,
 * background) and its ID and name, for other scripts to fill.
 */
using UnityEngine;
using UnityEngine.UI;




public class CustomisationLayerElement : MonoBehaviour
{
    internal string			ID;
    internal string			Name;
    public Image            Icon;
    public Text             Summary;
    public Text			    LayerName;
    public ColorPickerWidgetBaseInternal Picker;
    public Button			Copy;
    public Button			Delete;
    public Button 		    Select;
    public Image            Background;
}
