using UnityEngine;

/// <summary>
/// Marker component; Unit finds the cursor object through this type.
/// </summary>
public class SelectedUnitCursor : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        
    }
}
