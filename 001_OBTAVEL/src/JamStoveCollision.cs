using UnityEngine;

/// <summary>
/// Added to each fruit that reaches the jar (JamMoveOutBasket). In the JamStove scene a fruit that
/// falls from the tipped jar into the colander is taken into it, and once the colander is tipped
/// over the bowl (JamStove.fruitColander) a fruit that lands in the bowl joins JamStove.FruitList.
/// Each arrival asks JamStove whether the jar or the colander is empty now.
/// </summary>
public class JamStoveCollision : MonoBehaviour
{
    private void OnCollisionEnter2D(Collision2D collision)
    {
        JamStove stove = JamStove.Instance;
        // The component is added in the Jam scene already, where there is no stove.
        if (stove == null)
        {
            return;
        }
        if (tag == "fruit" && collision.transform.IsChildOf(stove.Colander.transform))
        {
            transform.SetParent(stove.Colander.transform);
            tag = "fruitDurshlag";
            stove.FruitBank();
        }
        else if (tag == "fruitDurshlag" && stove.fruitColander && collision.transform.IsChildOf(stove.Bowl.transform))
        {
            transform.SetParent(stove.Bowl.transform);
            JamStove.FruitList.Add(gameObject);
            stove.FruitBowl();
            Destroy(this);
        }
    }
}
