/*
 * Adds a Text to its object and each frame shows the player's ship X and Z, plus
 * NewGlobalMap.OFFSET, to two decimals, skipping frames without a ship.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShipCoordinatesDisplay : MonoBehaviour
{
    private Text label;

    private void Awake()
    {
        label = gameObject.AddComponent<Text>();
    }

    private void Update()
    {
        if (T_Core.MyShip == null)
            return;
        Vector3 position = T_Core.MyShip.transform.position + NewGlobalMap.OFFSET;
        label.text = "X: " + position.x.ToString("0.00") + " Z: " + position.z.ToString("0.00");
    }
}
