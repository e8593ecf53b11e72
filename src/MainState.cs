/*
 * Logs a welcome line and initializes the game context, then signs in to any game service and
 * loads the game scene if a saved session exists, otherwise the menu.
 */
using UnityEngine;

using SceneType = game.SceneType;
using GameSettings = game.GameSettings;

public class MainState : MonoBehaviour
{
	public GameObject corePrefab;

	public MainState()
	{
	}

	private void Awake()
	{
		Debug.Log(game.Constants.welcomeLog);

		// Awake runs before Start, so the context is ready before the target scene is chosen.
		game.GameContext.Initialize();
	}

	private void Start()
	{
		GameService gameService = FindObjectOfType<GameService>();
		if ( gameService != null )
			gameService.SignIn( false );

		string sceneName = game.GameHelper.GetSceneName( GetTargetScene() );

		SceneLoader sceneLoader = FindObjectOfType<SceneLoader>();
		if ( sceneLoader != null )
			sceneLoader.Load( sceneName );
		else
			Application.LoadLevel( sceneName );
	}

	private SceneType GetTargetScene()
	{
		SceneType type = SceneType.Menu;

		SavegameManager savegameManager = FindObjectOfType<SavegameManager>();
		if ( savegameManager != null )
		{
			savegameManager.Load();
			if ( savegameManager.savegameLoaded )
			{
				GameSettings settings = savegameManager.gameSettings;

				// Both conditions must hold: a score of 0 with a stored board still opens the
				// menu.
				var hasGameSession = settings.session.score > 0 && !string.IsNullOrEmpty( settings.session.board );
				if ( hasGameSession )
					type = SceneType.Game;
			}
		}

		return type;
	}
}
