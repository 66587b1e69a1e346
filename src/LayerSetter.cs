using UnityEngine;

public class LayerSetter : MonoBehaviour
{
    // Start is called before the first frame update
    private void Start()
    {
        if(GetComponent<AudioSource>() != null)
        {
            // Random.Range with float bounds gives a pitch anywhere from 0 to 2, so some instances
            // can be near silent or very low.
            GetComponent<AudioSource>().pitch = Random.Range(0, 2f);
        }
        GetComponent<TrailRenderer>().sortingLayerName = "Action";
        // Order -1 draws the trail just behind other sprites on the Action layer.
        GetComponent<TrailRenderer>().sortingOrder = -1;
    }
}
