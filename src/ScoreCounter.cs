/*
 * Shows the hero's x position, floored plus one, as the score once it passes 10. GameOver freezes
 * the score and tints it green.
 */
using UnityEngine;

public class ScoreCounter : MonoBehaviour {

	public GUIText guitext;
	public GameObject hero;
	private bool isGameOver = false;
	
	// Use this for initialization
	void Start () {
		guitext.text = "Score: 0";
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Example: x 10.2 gives 11, which is shown; x 9.5 gives 10, so the text keeps its last
		// value.
		if (Mathf.FloorToInt(hero.transform.position.x)+1 > 10 && isGameOver == false) {
		guitext.text = "Score: " + (Mathf.FloorToInt(hero.transform.position.x)+1);
		}
	}
	
	public void GameOver() {
		isGameOver = true;
		guitext.material.SetColor("_Color", new Color(0.0f, 0.75f, 0.0f)) ;
	}
	
}
