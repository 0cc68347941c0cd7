/*
 * Static flags keep game-mode choices across scene loads; TitleScreen sets HardMode just before it
 * loads the game scene.
 */
namespace Assets.Scripts
{
    public static class StaticData
    {
        public static bool FastMode = false;
        public static bool HardMode = false;

    }
}
