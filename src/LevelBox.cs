/*
 * One selectable tile on the level grid: it shows its level number and loads a material from
 * Resources by its star count, where -1 means locked.
 */
using UnityEngine;

public class LevelBox : MonoBehaviour {
	public int levelNo;
	public int levelStar;
	public bool levelSelected;
	public TextMesh textMesh;

	void Start () {
	}
	void Update () {
	}
	public void setLevelNo(int _levelNo) {
		levelNo = _levelNo;
		textMesh.text = levelNo.ToString();
	}
	public void setLevelStars(int _starsCount) {
		levelStar = _starsCount;
		// Material names follow the star count, e.g. 2 stars loads menu/level2.
		if(levelStar == -1) {
			this.gameObject.renderer.material = (Material)Resources.Load("menu/levelLocked",typeof(Material));
		} else {
			this.gameObject.renderer.material = (Material)Resources.Load("menu/level"+levelStar,typeof(Material));
		}
	}
	public bool setLevelSelected(bool _state) {
		// Locked tiles refuse selection and return false, leaving their state unchanged.
		if(levelStar == -1) {
			return false;
		}
		
		levelSelected = _state;
		if(levelSelected) {
			this.gameObject.renderer.material = (Material)Resources.Load("menu/levelSelected"+levelStar,typeof(Material));
		} else {
			this.gameObject.renderer.material = (Material)Resources.Load("menu/level"+levelStar,typeof(Material));
		}
		return true;
	}
}
