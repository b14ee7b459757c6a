/*
 * Forwards dialogue commands to the map, game and background controllers; AdjustScore only logs
 * the amount.
 */
using BrabeRa.Dialogue;

public class DialogueProcessorLD41 : DialogueProcessorBasic {

    public MapController map;
    public GameController game;
    public BackgroundController bkg;

	public void AdjustScore(int amount)
	{
		UnityEngine.Debug.Log (amount);
	}

    public void OpenMap() {
        map.OpenMap();
    }

    public void CloseMap() {
        map.CloseMap();
    }

    public void PauseMap( bool pause ) {
        game.Pause( pause );
    }

    public void Background( string name ) {
        bkg.ChangeBackground( name );
    }
}
