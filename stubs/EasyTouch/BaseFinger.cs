// Small working replacement of EasyTouch's BaseFinger: the base of the game's Finger, which uses none of its members.
public class BaseFinger
{
}
