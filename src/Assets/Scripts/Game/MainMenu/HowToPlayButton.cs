/*
 * Runs the inherited scene change when clicked, then tags the tutorial screen with Localytics.
 */
namespace Assets.Scripts.Game.MainMenu
{
    class HowToPlayButton : ChangeSceneButton
    {
        public override void OnClick()
        {
            base.OnClick();

            LocalyticsUnity.Localytics.TagScreen( "Tutorial Screen" );
        }
    }
}
