/*
 * Coordinates a run. Awake records the start positions of the player and camera, and each frame
 * tracks the highest y the player reaches. Lose and Win share the GameFinished guard, so only the
 * first ending counts until ResetPlayer clears it. Win advances CurrentLevel; once that equals the
 * map's sky limit count it fires OnTotalWin without going through GameOver. GameOver detaches the
 * camera, removes control, updates the all-time record and pushes it to the shop.
 */
using Cinemachine;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

public class GameMaster : SerializedMonoBehaviour
{
    public Player player;
    public PeopleLauncher peopleLauncher;
    public CinemachineVirtualCamera cinemachineCamera;
    public bool GameFinished;

    public UnityEvent OnGameOver;
    public UnityEvent OnWin;
    public UnityEvent OnLose;

    public UnityEvent OnTotalWin;

    public UnityEvent OnPlayerRestart;

    Vector3 startingPlayerPosition;
    Vector3 startingCameraPosition;

    /// <summary>
    /// Best height across all runs; ResetPlayer leaves it untouched, and GameOver copies it to the
    /// shop as an int.
    /// </summary>
    public float AlltimeMaxHeight;
    public float CurrentMaxHeight;
    public float LastHeight;
    
    public float CurrentLevel;

    private PlayerAnimator animator;

    MapGenerator mapGenerator;

    private void Awake() {
        startingPlayerPosition = player.transform.position;
        startingCameraPosition = cinemachineCamera.transform.position;
        animator = player.GetComponent<PlayerAnimator>();
        mapGenerator = FindObjectOfType<MapGenerator>();
        CurrentLevel = 0;
    }

    private void LateUpdate()
    {
        // Runs in LateUpdate so it reads the position after the player's Update has moved it this
        // frame.
        if (player.transform.position.y > CurrentMaxHeight)
        {
            CurrentMaxHeight = player.transform.position.y;
        }
    }

    public void ResetPlayer() {
        peopleLauncher.State = 0;
        player.ResetValues(startingPlayerPosition);
        animator.ResetValues();
        cinemachineCamera.Follow = player.transform;
        cinemachineCamera.ForceCameraPosition(startingCameraPosition, Quaternion.identity);
        GameFinished = false;
        // Only the per-run maximum is cleared; AlltimeMaxHeight and CurrentLevel carry over to the
        // next run.
        CurrentMaxHeight = 0;
        OnPlayerRestart.Invoke();
    }

    public void Lose() {
        if (GameFinished) {
            return;
        }
        OnLose.Invoke();
        GameOver();
    }

    public void Win() {
        if (GameFinished) {
            return;
        }

        CurrentLevel++;

        // Example: with three sky limits, the third Win makes CurrentLevel 3 and fires OnTotalWin
        // instead of OnWin. GameFinished stays false and the height record is not updated on this
        // path.
        if(mapGenerator.SkyLimits.Count == CurrentLevel)
        {
            OnTotalWin.Invoke();
            return;
        }

        OnWin.Invoke();
        GameOver();
    }

    private void GameOver() {
        GameFinished = true;
        cinemachineCamera.Follow = null;
        player.CanControl = false;

        if (CurrentMaxHeight > AlltimeMaxHeight) {
            AlltimeMaxHeight = CurrentMaxHeight;
        }
        LastHeight = CurrentMaxHeight;
        ShopController.THIS.HeightReached = (int)AlltimeMaxHeight;
        OnGameOver.Invoke();
    }
}
