/*
 * Requires an InputField on the same GameObject and declares a field of that type.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;





namespace AldeTra {
[RequireComponent (typeof (InputField))]
public class InputFieldPasteText : MonoBehaviour {

  
  InputField input;


 
}
}
