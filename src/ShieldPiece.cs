/*
 * After the base piece's trigger handling, contact with layer 10 calls AddShieldOnce(5) on the
 * player and despawns the piece.
 */
using UnityEngine;

public class ShieldPiece : PiecesGizmos {

    protected override void OnTriggerEnter (Collider other) {

        base.OnTriggerEnter (other);

        if(other.gameObject.layer == 10) {
            MetalMindGameManager.PlayerSc.AddShieldOnce (5);
            GizmosPool.Despawn (transform);
        }
    }
}
