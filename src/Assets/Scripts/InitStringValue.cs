/*
 * On Start, looks up the chosen string resource in the current app language, upper-cases it when
 * IsCaps is set, and writes it once into the assigned Text element.
 */
using Assets.Resources.StringResources;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts
{
    public class InitStringValue : MonoBehaviour
    {
        public Text TextEl; 
        public StringResources StringResource;

        public bool IsCaps;


        void Start ()
        {
            string resource = StringResourcesHelper.GetResource(StringResource);

            if (IsCaps)
            {
                resource = resource.ToUpper();
            }

            TextEl.text = resource; 
        }


        void Update () 
        {
        }
    }
}
