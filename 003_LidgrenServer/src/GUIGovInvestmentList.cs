/*
 * Builds the asset list for a government investment panel and hands it to the base patch list.
 * With a patch-type constraint it lists that type's assets. Without one it lists one
 * representative entry per asset type. It then sizes the widget to the grid and joins a group.
 * While it is not yet anchored, each enable starts a coroutine that pins the widget below an
 * anchor widget. Once Start has finished, focus changes pass the chosen asset and the constraint
 * to the add-policy and suggest-policy modules, and may advance a tutorial.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GUIGovInvestmentList : GUIPatchList {

	public UIWidget widget;
	public UIWidget anchor;
    public GUIGovMenuAddPolicy addPolicyModule;
    public GUISuggestPolicy suggestPolicyModule;

	/// <summary>
	/// COUNT means "no constraint": one entry per asset type is listed instead of the assets of a
	/// single patch type.
	/// </summary>
	public Patch.PatchType patchTypeConstrains = Patch.PatchType.COUNT;

	private bool anchoringDone;
	private bool ready;

	void Start () {
        if (widget == null) {
            widget = GetComponent<UIWidget>();
        }

		AssetData[] datas = null;
		if (patchTypeConstrains != Patch.PatchType.COUNT) {
			List<AssetData> assetList = new List<AssetData>();
            datas = AssetDataManager.instance.getAssets(patchTypeConstrains);

            for (int i = 0; i < datas.Length; ++i) {
                // EMPTY and LOGGING assets are left out of a constrained list.
                if (datas[i].type != AssetData.AssetType.EMPTY && datas[i].type != AssetData.AssetType.LOGGING) {
                    assetList.Add(datas[i]);
                }
            }

			datas = assetList.ToArray();

		} else {
			List<AssetData> assetList = new List<AssetData>();
			Array values = Enum.GetValues(typeof(AssetData.AssetType));

			// Starting at 1 and stopping before Length - 1 skips the first and the last enum
			// values.
			for (int i = 1; i < values.Length - 1; ++i) {
				AssetData[] tempData = AssetDataManager.instance.getAssets((AssetData.AssetType)values.GetValue(i));
				// Only asset types with more than one asset get an entry. The entry copies the
				// first asset's data and takes the type's display name.
				if (tempData.Length > 1) {
					AssetData data = new AssetData();
					data.SetData(tempData[0]);
					data.name = AssetData.GetAssetTypeName(data.type);

					assetList.Add(data);
				}
			}

			datas = assetList.ToArray();
		}

		Initialize(datas);

        // The grid is treated as two columns. For example, 5 entries give Ceil(2.5) = 3 rows, so
        // the height is 3 * cellHeight + 40.
        widget.height = (int)(Mathf.Ceil(datas.Length / 2f) * grid.cellHeight + 40);

        Reposition();
		AddToGroup();

		// ready makes SetFocus ignore focus events that arrive before the list is built.
		ready = true;

	}

	void OnDestroy() {
		RemoveFromGroup();
	}

	void OnEnable() {
		if (!anchoringDone) {
			StartCoroutine(Anchoring());
		}
	}

	/// <summary>
	/// Sets the position again on each of 20 frames, placing the widget one anchor-height below the
	/// anchor. anchoringDone is set only when an anchor exists, so with no anchor the coroutine
	/// runs again on every enable.
	/// </summary>
	IEnumerator Anchoring() {
		if (anchor != null) {
			for (int i = 0; i < 20; ++i) {
				yield return 0;
                widget.transform.localPosition = anchor.transform.localPosition + Vector3.down * anchor.height;
			}

			anchoringDone = true;
		}
	}

	public override void SetFocus (int index, bool forceFocus) {
		if (!ready) return;

		base.SetFocus(index, forceFocus);

		// Indexes outside assets still reach base.SetFocus, but they do not update the modules or
		// the tutorial.
		if (index >= 0 && index < assets.Length) {
            if (addPolicyModule != null) {
                addPolicyModule.SetActiveAsset(assets[index], patchTypeConstrains);
            }

            if (suggestPolicyModule != null) {
                suggestPolicyModule.SetActiveAsset(assets[index], patchTypeConstrains);
            }

			if (TutorialManager.Instance.isTutorPlySuggestPolicy_2) {
				TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.PLY_SUGGEST_POLICY_2);
			}
		}
	}
}
