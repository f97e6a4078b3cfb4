// The scenes' part the Unity editor would hold: which objects the first scenes have.
using UnityEngine;
using UnityHost;

namespace Example
{
    public static class Scenes
    {
        public static void Register()
        {
            GameObject goToMain = Host.NewPrefab("go_to_main");
            Host.RegisterScene("OBTAVEL_Splash", () => { });
            Host.RegisterScene("main", () => MainMenu(goToMain));
        }

        // The main menu: a camera, the four dishes on the table (screen x 180, 480, 800, 1100 at y 216), the two characters.
        static void MainMenu(GameObject goToMain)
        {
            new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.transform.position = new Vector3(0, 0, -10);
            Menu menu = new GameObject("Menu").AddComponent<Menu>();
            menu.menuBlin = Dish("blin", -6.4f);
            menu.menuKeks = Dish("keks", -2.2f);
            menu.menuTort = Dish("tort", 2.2f);
            menu.menuZnakVoprosa = Dish("znak", 6.4f);
            menu.pepaAnim = new GameObject("peppa", typeof(Animator)).GetComponent<Animator>();
            menu.pepamom = new GameObject("pepamom", typeof(Animator)).GetComponent<Animator>();
            menu.go_to_main_prefab = goToMain;
        }

        static GameObject Dish(string tag, float x)
        {
            var dish = new GameObject(tag, typeof(BoxCollider)) { tag = tag };
            dish.transform.position = new Vector3(x, -2f, 0);
            dish.GetComponent<BoxCollider>().size = new Vector3(2f, 2f, 1f);
            return dish;
        }
    }
}
