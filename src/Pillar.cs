/*
 * One clickable cell of the board: it highlights while hovered when empty, and a valid click hands
 * it to PlayManager, which marks it with the current player. Player holds the owner, with 0 for
 * empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Pillar : MonoBehaviour
{
    private Renderer rend;
    private Color startColor;
    
    public Color HoverColor;
    public Vector3 PiecePlacementPosition;

    [HideInInspector]
    public GameObject PiecePrefab;

    public int Player;

    private PlayManager playManager;
    private GameManager gameManager;

    /// <summary>
    /// The color is cached in Awake so ClearPiece works even when GameManager.Start calls it before
    /// this pillar's own Start.
    /// </summary>
    private void Awake() {
        rend = GetComponent<Renderer>();
        startColor = rend.material.color;
    }

    // Start is called before the first frame update
    void Start()
    {
        playManager = PlayManager.Instance;
        gameManager = GameManager.Instance;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Clicks are ignored over UI, after the game is over, during the CPU's turn and on occupied
    /// cells.
    /// </summary>
    void OnMouseUp() {

        if (EventSystem.current.IsPointerOverGameObject()) {
            return;
        }

        if (gameManager.GameIsOver) {
            return;
        }

        if (playManager.IsCPUTurn) {
            return;
        }

        if (Player != 0) {
            return;
        }

        if (!playManager.IsCPUTurn) {
            playManager.SetSelectedPillar(this);
            playManager.PlacePiece();
        }
    }

    void OnMouseEnter() {
        if (EventSystem.current.IsPointerOverGameObject()) {
            return;
        }

        if (gameManager.GameIsOver) {
            return;
        }

        if (Player != 0) {
            return;
        }

        rend.material.color = HoverColor;
    }

    /// <summary>
    /// After the game is over the hover color is left in place until ClearPiece resets it at the
    /// next StartGame.
    /// </summary>
    void OnMouseExit() {
        if (gameManager.GameIsOver) {
            return;
        }
        rend.material.color = startColor;
    }

    /// <summary>
    /// PiecePlacementPosition is an offset added to the pillar's world position.
    /// </summary>
    public Vector3 GetPiecePosition() {
        return transform.position + PiecePlacementPosition;
    }

    public void SetPlayer(int p) {
        Player = p;
    }

    public void ClearPiece() {
        rend.material.color = startColor;

        Player = 0;
    }
}
