using UnityEngine;

public class CoinVertical : MonoBehaviour {

	private GameControllerVertical gameController; //This holds the reference to game controller
	private SpritesManager spritesManager; //This holds the reference to sprites manager that stores number sprites for score

	public int score; //This holds the score value for this particular coin
	public SpriteRenderer[] sprites; //This holds the sprite renderers for displaying single received coin score - 3 sprites representing 3 digit sprites

	private Animator animator; //This stores the reference to the animator of the coin

	/// <summary>
	/// If several tagged objects have GameControllerVertical, the last one found wins; if none do,
	/// both stay null and a pickup throws.
	/// </summary>
	void Awake () {
		//This gets the reference to all gameobjects in scene with tag gameController and
		foreach (GameObject GC in GameObject.FindGameObjectsWithTag("GameController"))
		{
			//If any of them has gameController component and spritemanager, it stores that information  
			if (GC.GetComponent<GameControllerVertical>())
			{
                gameController = GC.GetComponent<GameControllerVertical>();
				// SpritesManager must sit on the same object as GameControllerVertical.
				spritesManager = GC.GetComponent<SpritesManager>();
			}
		}
	}

	void Start () {
		//Gets the reference to attached Animator component
		animator = GetComponent<Animator>();
	}

	//This function runs anytime any other objects collider2D enters this objects colider2d
	void OnTriggerEnter2D(Collider2D other){
		//If that othe object has tag of Player, it runs next lines of code
		if (other.gameObject.tag == "Player"){
			//This gets the collection of 3 sprites given by the spritemanager
			Sprite[] tempSprites = spritesManager.GetSpritesForNumber (score.ToString("000"));
			//This assigns sprites of 3 renderers
			for (var i = 0; i < sprites.Length; i++) {
				sprites [i].sprite = tempSprites [i];
			}
			//This call the coinPickedUp function on gameController, giving it score of this coin
            gameController.CoinPickedUp (score);
			//This turns off the renderer (image) of original coin sprite
			GetComponent<SpriteRenderer> ().enabled = false;
			//This disable the colider so that it won't anymore be an obstacle
			GetComponent<BoxCollider2D> ().enabled = false;
			//This triggers the animation that plays 3 sprites of this coin score and after that the function will be called that destroys this gameobject
			animator.SetTrigger ("score");
		}
	}

    public void ScoreDone()
    {
        //Destroys the gameobject with this script
        Destroy(gameObject);
    }
}
