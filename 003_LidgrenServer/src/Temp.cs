/*
 * Draws two on-screen buttons. Each moves the first patch owned by players[idx1] to players[idx2]
 * and then sets the receiver's cash to -200. The second button swaps idx1 and idx2 first, so its
 * transfers go the other way, and the swap persists.
 */
using UnityEngine;

public class Temp : MonoBehaviour {

    int idx1 = 0;
    int idx2 = 1;

    void OnGUI() {
        if (GUILayout.Button("HELL")) {
            // Without at least one owned patch, ownedPatch[0] would be out of range, so the press
            // logs an error and returns before any transfer.
            if (BoardManager.instance.players[idx1].ownedPatch.Count == 0) {
                Debug.LogError("BEGO LOE!!!\nplayers["+idx1+"] gak punya patch");
                return;
            }
            BoardManager.instance.players[idx1].TransferOwnedPatch(BoardManager.instance.players[idx2], BoardManager.instance.players[idx1].ownedPatch[0]);
            BoardManager.instance.players[idx2].wallet.cash = -200;
        }

        if (GUILayout.Button("Hell2")) {
            int temp = idx1;
            idx1 = idx2;
            idx2 = temp;

            if (BoardManager.instance.players[idx1].ownedPatch.Count == 0) {
                Debug.LogError("BEGO LOE!!!\nplayers[" + idx1 + "] gak punya patch");
                return;
            }
            BoardManager.instance.players[idx1].TransferOwnedPatch(BoardManager.instance.players[idx2], BoardManager.instance.players[idx1].ownedPatch[0]);
            BoardManager.instance.players[idx2].wallet.cash = -200;
        }
    }

}
