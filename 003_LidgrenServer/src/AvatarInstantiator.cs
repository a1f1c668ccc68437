/*
 * Sets up a player's avatar on Awake. It colours the marker material with the player's asset
 * colour and records a photo name. It then instantiates the chosen avatar prefab under this object
 * at its local origin and hands the instance and its renderer to the player before showing it
 * scaled up.
 */
using UnityEngine;

public class AvatarInstantiator : MonoBehaviour {

    public Player player;

    public Material markerMaterial;

    void Awake() {
        markerMaterial.SetColor("_Color", GeneralDataManager.instance.playerAssetColors[player.playerIndex]);

        Color c = (Color)GameManager.instance.playerAvatarColors[player.playerIndex];
        int idx = GameManager.instance.playerAvatarIndexes[player.playerIndex];
        // Indexes 0–5 give "Cewek" and the rest "Cowok", with a suffix from idx % 6 + 1; for
        // example, idx 7 gives "NPC_Cowok_02".
        string photoName = "NPC_" + (idx < 6 ? "Cewek" : "Cowok") + "_0" + ((idx % 6) + 1);
        GameManager.instance.playerPhotoName[player.playerIndex] = photoName;

        GameObject meshGo = (GameObject)Instantiate(GameManager.instance.avatars[idx]);
        meshGo.transform.parent = transform;
        meshGo.transform.localPosition = Vector3.zero;
        meshGo.transform.localRotation = Quaternion.identity;

        SkinnedMeshRenderer meshRenderer = meshGo.GetComponentInChildren<SkinnedMeshRenderer>();
        Renderer rendererTotal = meshGo.GetComponentInChildren<Renderer>();
        player.avatar = meshGo;
        player.avatarRenderer = rendererTotal;
        player.marker.renderer.material = markerMaterial;

        player.ShowScaledUpAvatar();
    }
}
