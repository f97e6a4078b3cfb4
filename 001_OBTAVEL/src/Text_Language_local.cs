using OBTAVEL;

namespace Assets.All_Scripts
{
    /// <summary>
    /// The end-of-game line of the pancake stage in the player's language.
    /// </summary>
    public class Text_Language_local
    {
        static Text_Language_local inst;

        public static Text_Language_local Inst
        {
            get { return inst ?? (inst = new Text_Language_local()); }
        }

        public string Get_Text_StatGame(bool win)
        {
            if (Languages.GetLanguage() == Languages.Language.Russian)
                return win ? "Молодец!" : "Ой! Попробуй ещё раз";
            return win ? "Well done!" : "Oops! Try again";
        }
    }
}
