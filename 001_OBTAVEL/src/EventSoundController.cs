/*
 * Plays named sound clips and moves the Ekler, Biscuit/BiscuitOven, IceCream, JamStove and
 * JamInBank scenes from step to step through public handlers that take no arguments. Many handlers
 * release the VOICE stream group and then play a voice clip. They also set a stage value that
 * those scene classes hold, either an Ekler.action number or an enum. IsAddFurther and
 * IsAddFurtherShugar are static, so every instance shares them, and each Awake resets them. mixdis
 * and IsEndFlour belong to each instance and let their handlers act on the first call only.
 * Several handlers look up scene objects by name or tag on every call, so renaming those objects
 * breaks them.
 */
using UnityEngine;
using OBTAVEL.Audio;
using OBTAVEL;
using DG.Tweening;

public class EventSoundController : MonoBehaviour
{
    public static int countegs;
    /// <summary>
    /// Static, so every EventSoundController shares it. andFurtherwhitepowder clears it, and only
    /// an Awake on some instance sets it back to true.
    /// </summary>
    public static bool IsAddFurther = true;

    /// <summary>
    /// Latches the sugar prompt apart from the white powder prompt, so each ingredient gets its own
    /// single hp-5 line.
    /// </summary>
    public static bool IsAddFurtherShugar = true;

    /// <summary>
    /// Per-instance latch: mixer plays its sound only while this is true, which means once for each
    /// time Awake runs.
    /// </summary>
    private bool mixdis = true;
    /// <summary>
    /// FlourEnd (Ekler) and flourBiscuit (Biscuit) both use this latch, so whichever of them runs
    /// first on this instance consumes it.
    /// </summary>
    private bool IsEndFlour = true;
    /// <summary>
    /// Resets the static flags along with the instance ones, so a newly awakened instance makes
    /// both hp-5 prompts available again, even if another instance used them up.
    /// </summary>
    private void Awake()
    {
        IsAddFurther = true;
        IsAddFurtherShugar = true;
        mixdis = true;
        IsEndFlour = true;
    }
    
    /// <summary>
    /// The handlers from here through boilin_oil_loop each play one clip by name and change no
    /// state.
    /// </summary>
    public void egg01()
    {
        AudioController.PlaySound("egg_01");
    }

    public void egg02()
    {
        AudioController.PlaySound("egg_02");
    }

    public void salt()
    {
        AudioController.PlaySound("salt");
    }

    public void shugar()
    {
        AudioController.PlaySound("shugar");
    }

    public void whitepowder()
    {
        AudioController.PlaySound("whitepowder");
    }

    public void andFurtherwhitepowder()
    {
        // Acts on the first call only, because the flag is cleared inside the branch. Later calls
        // do nothing until some Awake resets it.
        if (IsAddFurther)
        {
            // The object tagged peppa switches to idle_talk while hp-5 plays and goes back to idle
            // once the clip's length has elapsed.
            GameObject.FindWithTag("peppa").GetComponent<Animator>().SetTrigger("idle_talk");
        AudioController.PlaySound("hp-5");
        // The delay is the length of the hp-5 clip that LanguageAudio returns. The tagged object
        // is looked up again inside the callback instead of being captured.
        DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-5").length, () =>
        {
            GameObject.FindWithTag("peppa").GetComponent<Animator>().SetTrigger("idle");
        });
        IsAddFurther = false;
        }
        
    }
    public void andFurtherShugar()
    {
        if (IsAddFurtherShugar)
        {
            GameObject.FindWithTag("peppa").GetComponent<Animator>().SetTrigger("idle_talk");
        AudioController.PlaySound("hp-5");
        DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-5").length, () =>
        {
            GameObject.FindWithTag("peppa").GetComponent<Animator>().SetTrigger("idle");
        });
        IsAddFurtherShugar = false;
        }
    }

    public void oil()
    {
        AudioController.PlaySound("oil");
    }

    public void milk()
    {
       
        AudioController.PlaySound("milk");
    }

    public void cocoa()
    {
        AudioController.PlaySound("cocoa");
    }

    public void lime()
    {
        AudioController.PlaySound("lime");
    }

    public void soda()
    {
        AudioController.PlaySound("soda");
    }
    public void mixer()
    {
        // Stays true until the first call, so later calls play nothing.
        if (mixdis)
        {
            AudioController.PlaySound("mixer");
            mixdis = false;
        }
        
    }
    public void form()
    {
        AudioController.PlaySound("form");
    }
    public void owen()
    {
        AudioController.PlaySound("owen");
    }
    public void dough()
    {
        AudioController.PlaySound("dough");
    }
    public void boilin_oil_loop()
    {
        AudioController.PlaySound("boilin_oil_loop");
    }
    
    
    //действия в Экларах
    public void WaterEnd()
    {
        // Ekler.action is a static step number. These handlers assign fixed values instead of
        // adding to it, so a handler that fires out of order jumps the step straight to its own
        // value.
        Ekler.action = 2;
    }
    public void Glass()
    {
        Ekler.action = 4;
    }
    public void PanStart()
    {
        Ekler.action = 5;
    }
    public void GlassEnd()
    {
        Ekler.action = 7;
        // The VOICE group is released before hp-80 starts, and the same release-then-play pair
        // recurs in most voice handlers below.
        AudioController.Release(StreamGroup.VOICE);
        AudioController.PlaySound("hp-80");
    }
    public void SlicerEnd()
    {
        // The camera is adjusted before the step moves to 9 and the hp-68 line plays.
        Ekler.Instance.CamSize(0, 2.06f, -1.46f, 1, false, 0.19f);
        Ekler.action = 9;
        AudioController.Release(StreamGroup.VOICE);
        AudioController.PlaySound("hp-68");
    }
    public void SaltEnd()
    {
        Ekler.action = 11;
        AudioController.Release(StreamGroup.VOICE);
        AudioController.PlaySound("hp-81");
    }
    public void Flour()
    {
        // This is the only relative change to Ekler.action in this class: each call adds one to
        // whatever value the step holds.
        Ekler.action += 1;
    }
    public void FlourEnd()
    {
        // The first call sets the step to 18, and later calls leave it as it is. Example: the
        // first FlourEnd sets 18 (no sound, since 18 is not 21), three Flour calls raise it to 21,
        // and the next FlourEnd plays hp-84.
        if (IsEndFlour == true)
        {
            IsEndFlour = false;
            Ekler.action = 18;
        }
        if (Ekler.action == 21)
        {
            AudioController.Release(StreamGroup.VOICE);
            AudioController.PlaySound("hp-84");
        }
    }
    public void Egs()
    {
        Ekler.Instance.EgsAction();
        // Each call raises both egg sprites by 10 sorting orders, so repeated calls keep stacking
        // them higher.
        transform.gameObject.transform.Find("egs1").GetComponent<SpriteRenderer>().sortingOrder += 10;
        transform.gameObject.transform.Find("egs2").GetComponent<SpriteRenderer>().sortingOrder += 10;
    }
    public void EndEgs()
    {
        Ekler.IsEgsEnabled = true;
        AudioController.Release(StreamGroup.VOICE);
        // Below 30, Random.Range(0, 2) returns 0 or 1 and Random.Range(87, 89) returns 87 or 88,
        // because the int maximum is exclusive. So hp-87 or hp-88 plays about half the time and
        // hp-5 otherwise. At exactly 30 hp-84 plays, and above 30 nothing plays.
        if (Ekler.action < 30)
        {
            if (UnityEngine.Random.Range(0, 2) == 1)
            {
                AudioController.PlaySound("hp-" + UnityEngine.Random.Range(87, 89));
            }
            else
            {
                AudioController.PlaySound("hp-5");
            }
        }
        if (Ekler.action == 30)
        {
            AudioController.Release(StreamGroup.VOICE);
            AudioController.PlaySound("hp-84");
        }

    }
    public void EndMixProtein()
    {
        // Moves the step past 30, so later EndEgs calls stay silent apart from the release.
        Ekler.action = 31;
    }
    public void DoughEkler1()
    {
        // Each DoughEkler handler starts a named state on a different object found by name. Only
        // the first releases VOICE before its clip.
        GameObject.Find("DoughEler").GetComponent<Animator>().Play("DoughEkler");
        AudioController.Release(StreamGroup.VOICE);
        AudioController.PlaySound("hp-90");
    }
    public void DoughEkler2()
    {
        GameObject.Find("DoughEler (1)").GetComponent<Animator>().Play("DoughEkler1");
        // The random pick works as in EndEgs: hp-87 or hp-88 about half the time, hp-5 otherwise,
        // and this handler does not release VOICE first.
        if (UnityEngine.Random.Range(0, 2) == 1)
        {
            AudioController.PlaySound("hp-" + UnityEngine.Random.Range(87, 89));
        }
        else
        {
            AudioController.PlaySound("hp-5");
        }
    }
    public void DoughEkler3()
    {
        GameObject.Find("DoughEler (2)").GetComponent<Animator>().Play("DoughEkler2");
        if (UnityEngine.Random.Range(0, 2) == 1)
        {
            AudioController.PlaySound("hp-" + UnityEngine.Random.Range(87, 89));
        }
        else
        {
            AudioController.PlaySound("hp-5");
        }
    }
    public void EndSuringe()
    {
        Ekler.action = 35;
    }
    public void OvenTrayEnd()
    {
        Ekler.action = 38;
    }
    public void CloseDoor()
    {
        Ekler.action = 45;
    }
    public void Pena()
    {
        // Pena sets step 48 and plays hp-94. Pena1 and Pena2 set 50 and 52 with no sound.
        Ekler.action = 48;
        AudioController.Release(StreamGroup.VOICE);
        AudioController.PlaySound("hp-94");
    }
    public void Pena1()
    {
        Ekler.action = 50;
    }
    public void Pena2()
    {
        Ekler.action = 52;
    }
    public void EndGlaze()
    {
        // The finished glaze is recorded on EklerDecoration's static flag, not on Ekler.action.
        EklerDecoration.IsGlaze = true;
    }
    //-------------------------------------------------------------------------------

    //Печнеье
    public void EndEgsBiscuit()
    {

        // The Animator is turned off before the tween, so its clips no longer drive the transform.
        // The object then slides to a random local X between 0.1 and 0.5 over 0.15 seconds.
        GetComponent<Animator>().enabled = false;
        transform.DOLocalMoveX(UnityEngine.Random.Range(0.1f, 0.5f), 0.15f, false);
        // An egsnum of exactly 2 picks hp-4, and any other value picks hp-5.
        if (Biscuit.Instance.egsnum == 2)
        {
            AudioController.Release(StreamGroup.VOICE);
            AudioController.PlaySound("hp-4");
        }
        else
        {
            AudioController.Release(StreamGroup.VOICE);
            AudioController.PlaySound("hp-5");
        }
    }
    public void ActiveTap()
    {
        // Sets the static tap flags of both Biscuit and IceCream at once, whichever scene is
        // loaded.
        Biscuit.ActiveTap = true;
        IceCream.ActiveTap = true;
    }
    public void DropSugar()
    {
        GameObject.Find("sax").GetComponent<Animator>().Play("saxar");
        Debug.Log("sssssssss");
    }
    public void EndSugar()
    {
        CamProperties.CamSize.CamProperties(2.14f, -1.4f, 2, 1, false);
        AudioController.Release(StreamGroup.VOICE);
        AudioController.PlaySound("hp-52");
    }
    public void EndMixer()
    {
        AudioController.Release(StreamGroup.VOICE);
        AudioController.PlaySound("hp-80");
    }
    public void EndSalt()
    {
        CamProperties.CamSize.CamProperties(1.57f, -1.48f, 2, 1, false);
        AudioController.Release(StreamGroup.VOICE);
        AudioController.PlaySound("hp-54");
    }
    public void flourBiscuit()
    {
        // First call: plays idle, schedules flourBiscuit 0.5 seconds later, and clears the latch.
        // Every later call instead enables taps, moves the camera and plays hp-37.
        if(IsEndFlour == true)
        {
            GetComponent<Animator>().Play("idle");
            // GetComponent runs inside the delayed callback, so it needs this object to still
            // exist half a second later.
            DOVirtual.DelayedCall(0.5f, () => { GetComponent<Animator>().Play("flourBiscuit"); });
            IsEndFlour = false;
        }
        else
        {
            
            ActiveTap();
            CamProperties.CamSize.CamProperties(1, -1, 2, 1, false);
            AudioController.Release(StreamGroup.VOICE);
            AudioController.PlaySound("hp-37");
        }
    }
    public void Soda()
    {
        Biscuit.Instance.SodaEffect.SetActive(true);
    }
    public void EndSoda()
    {
        CamProperties.CamSize.CamProperties(1, -1, 2, 1, false);
        AudioController.Release(StreamGroup.VOICE);
        AudioController.PlaySound("hp-38");
    }
    public void EndLime()
    {
        // Only starts the upgrademixer state. EndUpgradeMixer then sets the mixingdough stage,
        // enables taps and plays hp-98.
        Biscuit.Instance.Mixer.Play("upgrademixer");
    }
    public void EndUpgradeMixer()
    {
        CamProperties.CamSize.CamProperties(1, -1, 2, 1, false);
        Biscuit.Instance.Action = Biscuit.Stage.mixingdough;
        ActiveTap();
        AudioController.Release(StreamGroup.VOICE);
        AudioController.PlaySound("hp-98");
    }
    public void DoughMix()
    {
        // Destroys the first object tagged flour before the bowl mixing animation starts.
        Destroy(GameObject.FindWithTag("flour"));
        Biscuit.Instance.Miska.Play("miskamixing");
    }
    public void EndMixing()
    {
        CamProperties.CamSize.CamProperties(1.8f, 0, 3.8f, 1, false);
        AudioController.Release(StreamGroup.VOICE);
            AudioController.PlaySound("hp-99");
    }
    public void IceBoxCloseDoor()
    {
        Biscuit.Instance.Icebox.Play("icedoorclose");
        AudioController.Release(StreamGroup.VOICE);
        AudioController.PlaySound("hp-92");
        Debug.LogError("hp-92");
        // One second after the door animation starts, the icebox Animator is disabled and the
        // timer shrinks and moves over two seconds.
        DOVirtual.DelayedCall(1f, () =>
        {
            Biscuit.Instance.Icebox.enabled = false;
            Biscuit.Instance.Timer.transform.DOScale(new Vector3(0.65f, 0.61f), 2);
            Biscuit.Instance.Timer.transform.DOLocalMove(new Vector3(-4.13f, 0.592f), 2, false);

        });
    }
    public void DoughMachineStart()
    {
        Debug.Log("ddd");
        // The child is shown before the machine animation starts, and both are found through the
        // MachineDough tag.
        GameObject.FindWithTag("MachineDough").transform.Find("машинка_9").gameObject.SetActive(true);
        GameObject.FindWithTag("MachineDough").GetComponent<Animator>().Play("machine _dough");
    }
    public void DoughMachineEnd()
    {
        CamProperties.CamSize.CamProperties(-5, CamProperties.Pos.X, 1);
        // Shows the child that Forms hides again 0.1 seconds after it runs.
        GameObject.Find("доска_0").transform.Find("машинка_8").gameObject.SetActive(true);
        AudioController.Release(StreamGroup.VOICE);
        AudioController.PlaySound("hp-103");
    }
    public void Forms()
    {
        GameObject.Find("доска_0").transform.Find("вырезаное тесто").gameObject.SetActive(true);
        // The cut dough and the oven biscuit appear at once, and the machine child goes away on
        // the delayed call.
        BiscuitOven.Instance.biscuit.SetActive(true);
        DOVirtual.DelayedCall(0.1f, () => { 
            GameObject.Find("доска_0").transform.Find("машинка_8").gameObject.SetActive(false);
        });
    }
    public void Testomiska()
    {
        // Hides the cut dough that Forms showed.
        GameObject.Find("доска_0").transform.Find("вырезаное тесто").gameObject.SetActive(false);
    }
    public void FoermsEnd()
    {
        GameObject.Find("доска_0").GetComponent<Animator>().Play("testovmiske");
        AudioController.Release(StreamGroup.VOICE);
        AudioController.PlaySound("hp-104");
        
    }
    public void bisc1()
    {
        BiscuitOven.Instance.bisc1.SetActive(true);
        BiscuitOven.Instance.biscuit.SetActive(false);
        ActiveTap();
        // A miscacount of 1 moves the stage to Action.miska with hp-105. Any other count shows
        // bisc2, opens the oven, moves to Action.oven and plays hp-106.
        if (BiscuitOven.Instance.miscacount == 1)
        {
            CamProperties.CamSize.CamProperties(-7, 2, CamProperties.Pos.X, 2);
            AudioController.Release(StreamGroup.VOICE);
            AudioController.PlaySound("hp-105");
            BiscuitOven.Instance.Actions = BiscuitOven.Action.miska;
        }
        else
        {
            CamProperties.CamSize.CamProperties(-1.3f, -1, 2, 1, false);
            AudioController.Release(StreamGroup.VOICE);
            AudioController.PlaySound("hp-106");
            BiscuitOven.Instance.bisc2.SetActive(true);
            BiscuitOven.Instance.Actions = BiscuitOven.Action.oven;
            GameObject.Find("плита").GetComponent<Animator>().Play("openoven");
        }
    }
    public void EndOven()
    {
        // An ovencount of exactly 2 closes the oven, moves the oven timer into place over one
        // second and sets the timer stage. Any other count only plays hp-5.
        if (BiscuitOven.Instance.ovencount == 2 )
        {
            CamProperties.CamSize.CamProperties(-4, 0, 4, 1, false);
            AudioController.Release(StreamGroup.VOICE);
            AudioController.PlaySound("hp-60");
            GameObject.Find("плита").GetComponent<Animator>().Play("closeoven");
            BiscuitOven.Instance.timerOven.transform.DOScale( new Vector3(0.6750183f, 0.6341835f), 1);
            BiscuitOven.Instance.timerOven.transform.DOLocalMove(new Vector3(1.99f, 0.06f), 1, false);
            BiscuitOven.Instance.Actions = BiscuitOven.Action.timer;
        }
        else
        {
            AudioController.Release(StreamGroup.VOICE);
            AudioController.PlaySound("hp-5");
        }
        
    }
    /// <summary>
    /// -------------------------------------------------------------------------------
    /// Мороженое
    /// </summary>
    public void VisibleQiwiBlender()
    {
        // The three Visible…Blender handlers differ only in which fruit object they show before
        // closing the blender and playing hp-4.
        IceCream.Instance.QiwiInBlender.SetActive(true);
        IceCream.Instance.OpenBleneder.Play("closeBlender");
        AudioController.Release(StreamGroup.VOICE);
        AudioController.PlaySound("hp-4");
    }
    public void EndSugarIceCream()
    {
        IceCream.Instance.OpenBleneder.Play("closeBlender");
        AudioController.Release(StreamGroup.VOICE);
        AudioController.PlaySound("hp-111");

    }
    public void EndBlender()
    {
        AudioController.Release(StreamGroup.VOICE);
        AudioController.PlaySound("hp-112");
    }
    public void EndPour()
    {
        // These are three separate ifs, but Actions holds one value, so at most one runs. The
        // ducts case leaves the camera alone. Any other value plays nothing, and the value is
        // logged in every case.
        if (IceCream.Actions == IceCream.Action.strawberry)
        {
            
            AudioController.Release(StreamGroup.VOICE);
            AudioController.PlaySound("hp-113");
            IceCream.ActiveTalk= true;
            CamProperties.CamSize.CamProperties(-1.86f, -1.26f, 2.18f, 1, false);
        }
        if (IceCream.Actions == IceCream.Action.banana)
        {
            AudioController.Release(StreamGroup.VOICE);
            AudioController.PlaySound("hp-115");
            IceCream.ActiveTalk = true;
            CamProperties.CamSize.CamProperties(-1.86f, -1.26f, 2.18f, 1, false);
        }
        if (IceCream.Actions == IceCream.Action.ducts)
        {
            AudioController.Release(StreamGroup.VOICE);
            AudioController.PlaySound("hp-116");
            IceCream.ActiveTalk = true;
        }
        Debug.Log(IceCream.Actions);
    }
    public void sortingdrop()
      {
        // Each call flips the three drops between sorting order 504 and 351 and flips
        // IsSortingMix, so it takes two calls to return to the starting order.
        if (IceCream.Instance.IsSortingMix == false)
        {
            transform.Find("капля").GetComponent<SpriteRenderer>().sortingOrder = 504;
            transform.Find("капля (1)").GetComponent<SpriteRenderer>().sortingOrder = 504;
            transform.Find("капля (2)").GetComponent<SpriteRenderer>().sortingOrder = 504;
            IceCream.Instance.IsSortingMix = true;
        }
        else
        {
            IceCream.Instance.IsSortingMix = false;
            transform.Find("капля").GetComponent<SpriteRenderer>().sortingOrder = 351;
            transform.Find("капля (1)").GetComponent<SpriteRenderer>().sortingOrder = 351;
            transform.Find("капля (2)").GetComponent<SpriteRenderer>().sortingOrder = 351;
        }
        
        
    }
    public void qiwiGlassScale()
    {
        // glassNum counts the calls. Values 0–5 grow the first smoothie layer of glass[glassNum],
        // 6–11 grow the second layer, and 12 and up grow the third, each over one second. Example:
        // glassNum 8 indexes glass[2] and its "смузи_1 (1)" child.
        if (IceCream.Instance.glassNum <= 5) {
            IceCream.Instance.glass[IceCream.Instance.glassNum].transform.Find("смузи_1").transform.DOScaleY(0.3065146f, 1);
            IceCream.Instance.glass[IceCream.Instance.glassNum].transform.Find("смузи_1").transform.DOScaleX(0.6015311f, 1);
            IceCream.Instance.glass[IceCream.Instance.glassNum].transform.Find("смузи_1").transform.DOLocalMoveY(-0.277f, 1, false);
            IceCream.Instance.glass[IceCream.Instance.glassNum].transform.Find("смузи_1").transform.DOLocalMoveX(-0.006f, 1, false);
        }
        else if (IceCream.Instance.glassNum > 5 && IceCream.Instance.glassNum <= 11)
        {
            IceCream.Instance.glass[IceCream.Instance.glassNum % 6].transform.Find("смузи_1 (1)").transform.DOScaleY(0.608799f, 1);
            IceCream.Instance.glass[IceCream.Instance.glassNum % 6].transform.Find("смузи_1 (1)").transform.DOScaleX(0.633598f, 1);
            IceCream.Instance.glass[IceCream.Instance.glassNum % 6].transform.Find("смузи_1 (1)").transform.DOLocalMoveY(-0.154f, 1, false);
            IceCream.Instance.glass[IceCream.Instance.glassNum % 6].transform.Find("смузи_1 (1)").transform.DOLocalMoveX(-0.005f, 1, false);
        }
        else if (IceCream.Instance.glassNum > 11)
        {
            IceCream.Instance.glass[IceCream.Instance.glassNum % 6].transform.Find("смузи_1 (2)").transform.DOScaleY(0.7456106f, 1);
            IceCream.Instance.glass[IceCream.Instance.glassNum % 6].transform.Find("смузи_1 (2)").transform.DOScaleX(0.6599616f, 1);
            IceCream.Instance.glass[IceCream.Instance.glassNum % 6].transform.Find("смузи_1 (2)").transform.DOLocalMoveY(0.072f, 1, false);
            IceCream.Instance.glass[IceCream.Instance.glassNum % 6].transform.Find("смузи_1 (2)").transform.DOLocalMoveX(-0.001f, 1, false);
        }
        // Each band of six calls walks the six glasses in turn.
        IceCream.Instance.glassNum++;
        
        
    }
    public void VisibleStrawberryBlender()
    {
        IceCream.Instance.StrawberryInBlender.SetActive(true);
        IceCream.Instance.OpenBleneder.Play("closeBlender");
        AudioController.Release(StreamGroup.VOICE);
        AudioController.PlaySound("hp-4");
    }
    public void VisibleBananaBlender()
    {
        IceCream.Instance.BananaInBlender.SetActive(true);
        IceCream.Instance.OpenBleneder.Play("closeBlender");
        AudioController.Release(StreamGroup.VOICE);
        AudioController.PlaySound("hp-4");
    }
    /// <summary>
    /// ---------------------------------------------------------------------------------
    /// Джем
    /// </summary>
    public void SugarInBowl()
    {
        // countSugar is static and is not reset here. The first call replays the spoon animation
        // and plays hp-149. Every later call plays hp-150 and sets the WaterInBowl stage.
        JamStove.countSugar += 1;
        if (JamStove.countSugar == 1)
        {
            JamStove.Instance.SugarSpoon.Play("idle");
            // A normalized time of 0 makes Play("sugarinBowl") start again from its first frame,
            // although it is the state already playing.
            JamStove.Instance.SugarSpoon.Play("sugarinBowl", -1, 0);
            AudioController.PlaySound("hp-149");
        }
        else
        {
            AudioController.PlaySound("hp-150");
            JamStove.Action = JamStove.Actions.WaterInBowl;
        }
    }
    public void WaterGlass()
    {
        JamStove.Instance.Glass.GetComponent<Animator>().Play("watersize");
    }
    public void WaterInJag()
    {
        // Sets the Water stage, and WaterInBowl later moves it on to Fire.
        JamStove.Action = JamStove.Actions.Water;
        AudioController.PlaySound("hp-151");
    }
    public void WaterInBowl()
    {
        // A countWater of 1 plays hp-149 and keeps the WaterInBowl stage. Every later call lights
        // the fire, starts the stove clip and chains hp-154 after hp-153's length.
        JamStove.countWater += 1;
        if (JamStove.countWater == 1)
        {
            print("И ещё");
            AudioController.PlaySound("hp-149");
            JamStove.Action = JamStove.Actions.WaterInBowl;
        }
        else
        {
            print("Bсё готово к варке! Ставим кастрюлю на огонь");
            JamStove.Action = JamStove.Actions.Fire;
            JamStove.Instance.Fire.SetActive(true);
            // The stove clip plays on this object's own AudioSource, not through AudioController.
            GetComponent<AudioSource>().clip = LanguageAudio.GetSoundByName("stove", false);
            GetComponent<AudioSource>().Play();
            AudioController.PlaySound("hp-153");
            DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-153").length, () =>
            {
                AudioController.PlaySound("hp-154");
            });
        }
    }
    public void WaterBowlSize()
    {
        // Grows the bowl water only while countWater is exactly 1, so it depends on WaterInBowl
        // having counted first.
        if (JamStove.countWater == 1)
        {
            JamStove.Instance.WaterSizeBowl.GetComponent<Animator>().Play("waterBowlSize");
        }
    }
    public void JamInBankSize()
    {
        // CountBank indexes the Bank array directly, so it has to stay inside the array's bounds.
        JamInBank.Instance.Bank[JamInBank.Instance.CountBank].GetComponent<Animator>().Play("jamSize");
    }
    public void JamInBankSizeEnd()
    {
        // Lowers every spoon sprite by an amount that depends on CountBank: 1 gives -4 for "water
        // (2)" and -11 for the rest, 2 gives -2/-9, and 3 gives -6/-13. Any other value changes
        // nothing. "water (2)" always drops 7 less than the others.
        if (JamInBank.Instance.CountBank == 2)
        {
            foreach (var item in JamInBank.Instance.spoonAnimator.gameObject.GetComponentsInChildren<SpriteRenderer>())
            {
                if (item.name == "water (2)")
                {
                    item.sortingOrder -= 2;
                }
                else
                {
                    item.sortingOrder -= 9;
                }
            }
        }
        if (JamInBank.Instance.CountBank == 3)
        {
            foreach (var item in JamInBank.Instance.spoonAnimator.gameObject.GetComponentsInChildren<SpriteRenderer>())
            {
                if (item.name == "water (2)")
                {
                    item.sortingOrder -= 6;
                }
                else
                {
                    item.sortingOrder -= 13;
                }
            }
        }
        if (JamInBank.Instance.CountBank == 1)
        {
            foreach (var item in JamInBank.Instance.spoonAnimator.gameObject.GetComponentsInChildren<SpriteRenderer>())
            {
                if (item.name == "water (2)")
                {
                    item.sortingOrder -= 4;
                }
                else
                {
                    item.sortingOrder -= 11;
                }
             }
        }
        
        
        // Taps are enabled before the voice lines, whatever CountBank was.
        JamInBank.Instance.ActiveTap = true;
        // A countClosedBank of 3 or less plays hp-157. Above 3, hp-158 plays and hp-159 follows
        // once hp-158's length has elapsed.
        if (JamInBank.Instance.countClosedBank <= 3)
        {
            AudioController.Release(StreamGroup.VOICE);
            AudioController.PlaySound("hp-157");
        }
        else
        {
            AudioController.Release(StreamGroup.VOICE);
            AudioController.PlaySound("hp-158");
            DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-158").length, () =>
            {
                AudioController.PlaySound("hp-159");
            });
        }
    }
}
