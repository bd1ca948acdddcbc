/*
 * Editor context-menu tool that, for every ScoreCountLabel under the listed objects, resets the
 * digit sprite scales to one. It clones the dec sprite into a new digit named hundred and lays out
 * hundred, dec and single left to right at x 0, 0.5 and 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class FixEffect : MonoBehaviour {

	public List<GameObject> gameObjects;

	[ContextMenu("FixEffects")]
	public void FixEffects() {
		foreach (GameObject go in gameObjects) {
			var scoreCountLabels = go.GetComponentsInChildren<ScoreCountLabel>();
			foreach (var script in scoreCountLabels) {
				Vector3 scale = Vector3.one;
				script.plus.transform.localScale = scale;
				script.single.transform.localScale = scale;
				script.dec.transform.localScale = scale;
				script.centerHelper.transform.localScale = Vector3.one;

				// Each run instantiates a fresh copy, so invoking the menu item again on the same
				// objects adds another hundred object.
				SpriteRenderer hundred = Instantiate(script.dec) as SpriteRenderer;
				hundred.gameObject.name = "hundred";
				hundred.transform.SetParent(script.dec.transform.parent);
				hundred.transform.localScale = Vector3.one;
				hundred.transform.localPosition = new Vector3(0,script.single.transform.localPosition.y,script.single.transform.localPosition.z);

				// Only x changes; y and z come from single, so all three digits stay on one row.
				script.dec.transform.localPosition = new Vector3(0.5f,script.single.transform.localPosition.y,script.single.transform.localPosition.z);
				script.single.transform.localPosition = new Vector3(1,script.single.transform.localPosition.y,script.single.transform.localPosition.z);
				script.hundred = hundred;
			}

		}
	}
}
