/*
 * Identifiers for the app's screens, as returned by IScreenView.GetScreenType; Home is first and
 * therefore the default value.
 */
#pragma warning disable

namespace AldeTra
{
    public enum ScreenTypes
    {
        Home,
        Bank,
        Community,
        Edit,
        Finance,
        Game,
        GoalKeeper,
        HallOfFame,
        Help,
        League,
        Club,
        Museum,
        News,
        Profile,
        QuickGame,
        Stadium,
        Statistics,
        Store,
        Tournament,
        Training
    }
}
