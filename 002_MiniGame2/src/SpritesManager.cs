/*
 * Maps digit characters to sprites: numbers[d] is the sprite for digit d, so "042" yields the
 * sprites for 0, 4 and 2.
 */
using UnityEngine;

public class SpritesManager : MonoBehaviour {

	public Sprite[] numbers;

	public Sprite GetSprite ( int number ) {
		return numbers[number];
	}

	public Sprite[] GetSpritesForNumber ( string number ) {
		Sprite[] sprites = new Sprite[number.Length];		
		for ( int i = 0; i < number.Length; i++ ) {
			// Each character is parsed alone, so a non-digit such as '-' makes int.Parse throw.
			sprites[i] = numbers[int.Parse(number[i].ToString())];
		}
		return sprites;
	}
}
