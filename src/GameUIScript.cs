/*
 * Holds the TextMeshPro labels for the coin count, the score and added points.
 */
using UnityEngine;
using TMPro;

public class GameUIScript : MonoBehaviour
{

    public TextMeshProUGUI coin;
    public TextMeshProUGUI score;
    public TextMeshProUGUI addPoint;
}
