using UnityEngine;
using DG.Tweening;
using OBTAVEL;

public partial class Ekler
{
    /// <summary>
    /// The step changes no tap or animation event makes, checked every frame from Update. Each one
    /// moves action on at once, so it runs a single time.
    /// </summary>
    void Action()
    {
        // The salt is in and hp-81 asks for the stove: the switch pulses until it is tapped.
        if (action == 11)
        {
            SwitchColor();
            action = 12;
        }
        // Stirring is done and hp-85 asks to turn the stove off: the switch pulses again.
        if (action == 22)
        {
            IsSwitch = true;
            SwitchColor();
            action = 23;
        }
        // The stove is off: the eggs can be tapped.
        if (action == 24)
        {
            action = 25;
        }
        // The dough is mixed: the syringe can be tapped.
        if (action == 31)
        {
            action = 33;
        }
        // The eclairs are piped: the oven opens for the tray.
        if (action == 35)
        {
            OvenDoorAnimator.Play("openoven");
            action = 36;
        }
        // The tray is in: the oven closes and the timer can be set.
        if (action == 38)
        {
            OvenDoorAnimator.Play("closeoven");
            action = 40;
        }
        // The time is up: the oven opens on the baked eclairs.
        if (action == 42)
        {
            OvenDoorAnimator.Play("openoven");
            foreach (GameObject dough in DoughEkler)
            {
                dough.SetActive(false);
            }
            foreach (GameObject ekler in OvenEkler)
            {
                ekler.SetActive(true);
            }
            action = 43;
        }
        // The tray is out and the door shut: the syringe can be tapped for the cream.
        if (action == 45)
        {
            action = 46;
        }
        // The cream events show the cream on each eclair; after the third one the glaze scene follows.
        if (action == 48)
        {
            Pena.SetActive(true);
            action = 49;
        }
        if (action == 50)
        {
            Pena1.SetActive(true);
            action = 51;
        }
        if (action == 52)
        {
            Pena2.SetActive(true);
            DOVirtual.DelayedCall(3, () =>
            {
                SceneLoader.SwitchToScene(Scenes.EklerDecoration);
            });
            action = 53;
        }
    }
}
