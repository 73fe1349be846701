using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using vo;
using DG.Tweening;
using DanielLochner.Assets.SimpleZoom;
using utils;
using Coffee.UIExtensions;
using TMPro;
using System;

/// <summary>
/// Panel of targets to find. initGuessItems must run before Start, because Start calls Setup, which
/// reads items_arr, sceneItemsImg_arr and playMode.
/// </summary>
public class GuessItemsPanel : MonoBehaviour {
	public RawImage guessItemPrefab;
	public GameObject topLevel;
	public GameObject clickVFX;
	public GameObject trailsVFX;
	public GameObject GuessItemPS;
	public GameObject hintParticlesPrefab;
	public GameObject hintBtnGFX;
	public GameObject bgImage;
	public GameObject CoinFlyUp;
	public SimpleZoom simpleZoom;
	public TotalAndFoundSO totalAndFound_so;

	[NonSerialized]
	public Action onLevelComplete;

	List<RawImage> guessItemContainers_arr; // this is the panel grid container - a rawImage, which as a parent container for the assets
	public Hashtable currentGuessItems; // hashtable of current items displayed - to avoid duplication
	RawImage[] guessItemsImgs_arr; // keep a handle for each panel asset img - we need to update and resize


	RawImage[] sceneItemsImg_arr; // the img display in the hog scene
	HogSceneItemVO[] items_arr;

	string currentFolder;
	int maxItems;
	int nuOfGuessItems = 0; // the total number of clues we'll show... not including cue items for shadow mode!
	int wid, hei;
	Vector3 originalScale;
	bool hintAnimOngoing = false;
	GameObject hintGFX;
	private int popInCounter = 0;
	PlayMode playMode;
	HOGGame game;
	int baseRewardVal;
	AudioManager am;
	bool hintCanceled = false;
	Conf conf;
	private UIManager _uiManager;
	int nextKeyIDX = 0;
	ConfigVO config;
	int nextSceneItemIndex = 0;
	int totalItemsPerLevel;
	public int itemsLeft2Guess;
	int oldKeyItemIDX;
	Hashtable shownItemsList;

	public void Start() {

		conf = Conf.Instance;

		if( simpleZoom.originalScaleSet ) {
			originalScale = simpleZoom.Content.localScale;
		} else {
			simpleZoom.zoomSetupEvent.AddListener( setOriginalScale );
		}

		am = AudioManager.Instance;
		game = GameObject.Find("HOGGame").GetComponent<HOGGame>();
		// we need to in advance setup parent container widths before showing new items
		Setup();
	}

	/// <summary>
	/// Stores the scene data that Setup reads. Scene items are used in array order: the first
	/// nuOfGuessItems fill the panel, and later ones replace items as they are found.
	/// </summary>
	public void initGuessItems( HogSceneItemVO[] items_arr, RawImage[] sceneItemsImg_arr, string currentFolder, PlayMode _playMode ) {

		playMode			= _playMode;
		this.items_arr		= items_arr;
		this.sceneItemsImg_arr		= sceneItemsImg_arr;
		this.currentFolder				= currentFolder;
	}

	void Setup() {

		wid 	= Screen.width;
		hei 	= Screen.height;
		conf = Conf.Instance;

		config 		= conf.config;

		// first calculate how many items per game
		totalItemsPerLevel 		= Mathf.RoundToInt( items_arr.Length * config.percOfItemsPerGame );
		itemsLeft2Guess			= totalItemsPerLevel;

		totalAndFound_so.total	= totalItemsPerLevel;

		// get how many item to display in the panel at once
		nuOfGuessItems = playMode == PlayMode.NORMAL ? config.numOfIMGGameItems : config.numOfTextItems;

		switch( playMode ) {
			case PlayMode.NORMAL:
				nuOfGuessItems = conf.config.numOfIMGGameItems;
				break;
			case PlayMode.SHADOW:
				nuOfGuessItems = conf.config.numShadowItems;
				break;
			case PlayMode.TEXT:
				nuOfGuessItems = conf.config.numOfTextItems;
				break;
		}

		// destroy previously created assets of this panel - means we're coming from another level
		List<GameObject> children = new List<GameObject>();
		// Keeps the first nuOfGuessItems children as slots and destroys the rest. Index i of a
		// child is the panelIDX used as a key in currentGuessItems.
		for( int i = nuOfGuessItems; i < transform.childCount; i++ ) {
			children.Add( transform.GetChild( i ).gameObject );
		}

		foreach( GameObject child in children ) {
			Destroy( child );
		}

		// now resize the grid
		guessItemContainers_arr = new List<RawImage>();
		foreach (Transform child in transform) {
			guessItemContainers_arr.Add( child.GetComponent<RawImage>() );
	    }

		resizeGrid();

		guessItemsImgs_arr 	= new RawImage[nuOfGuessItems];
		// keep track of the current items spawned
		currentGuessItems	= new Hashtable();

		// flag that controls hint animation states in the same level
		hintAnimOngoing 	= false;

		// show the items!
		StartCoroutine( addGuessItems() );		
	}

	public void initUIManager( UIManager uiManager ) {
		_uiManager = uiManager;
	}

	void setOriginalScale() {
		originalScale = simpleZoom.Content.localScale;
	}

    void showGuessFoundAnimation( GuessPanelItemVO guessPanelItemVo ) {

		RawImage panelGuessItem 		= guessPanelItemVo.guessItemImg;
		RawImage sceneGuessItem 		= guessPanelItemVo.sceneItemImg;

		// move the gameobject to the top wrapper, to make it render on top of everything
        sceneGuessItem.transform.SetParent( topLevel.transform, true );

		// first disable the raycat so scrolls can be activated
		sceneGuessItem.GetComponent<RawImage>().raycastTarget 	= false;

		float expandOutTime 	= 0.3f;

		RectTransform sizeDeltaRT = RectTransformExt.resetPivotPoint( sceneGuessItem.gameObject, RectTransformExt.PivotPos.MIDDLE );
		sizeDeltaRT.DOSizeDelta( new Vector2( sizeDeltaRT.sizeDelta.x * 1.20f, sizeDeltaRT.sizeDelta.y * 1.20f), expandOutTime, true );

		GameObject powVFX		= Instantiate( clickVFX, Input.mousePosition, Quaternion.identity );
		ParticleSystem ps 		= powVFX.GetComponent<ParticleSystem>();
		ps.transform.SetParent( sceneGuessItem.transform );
        ps.startSize 			= wid * 0.25f;

		ParticleSystem sparks_ParticleSystem	= ps.transform.GetChild( 0 ).GetComponent<ParticleSystem>();
		var sparks_main 	= sparks_ParticleSystem.main;
		sparks_main.startSize	= new ParticleSystem.MinMaxCurve( wid * 0.01f, wid * 0.05f);

		ParticleSystem kaboom_ParticleSystem	= ps.transform.GetChild( 1 ).GetComponent<ParticleSystem>();
		kaboom_ParticleSystem.startSize = wid * 0.25f;

		ps.Play();

		UIEffect efx 			= sceneGuessItem.GetComponent<UIEffect>(); 

		// Two yoyo loops go to 0.25 and back, so the color factor ends where it started.
		DOTween.To(()=>efx.colorFactor, x=>efx.colorFactor = x, 0.25f, 0.18f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.InOutQuint);

		GameObject trails 		= Instantiate( trailsVFX, sceneGuessItem.transform.position, Quaternion.identity );
		ParticleSystem ps2 		= trails.GetComponent<ParticleSystem>();
        ps2.transform.SetParent( sceneGuessItem.transform );
        ps2.transform.localScale = Vector3.one;

		// resize the radius so the trails would hover the item
		ParticleSystem.ShapeModule psShape = ps2.shape;
		RectTransform  panelGuessItem_trans = panelGuessItem.GetComponent<RectTransform>();
		// Radius is half the smaller side of the panel slot, so the trail ring fits inside it.
		psShape.radius = Math.Min( panelGuessItem_trans.rect.width / 2f, panelGuessItem_trans.rect.height / 2f );

        sparks_main 	= ps2.main;
		sparks_main.startSize	= new ParticleSystem.MinMaxCurve( wid * 0.008f, wid * 0.045f);

        var wid2 = (panelGuessItem.transform as RectTransform).rect.width;
        var hei2 = (panelGuessItem.transform as RectTransform).rect.height;
		
        // The move starts halfway through the 0.3s expand, and the scale and size tweens start
        // after it. All end near the same time, so the reception runs on a settled item.
        sceneGuessItem.transform
        .DOMove( panelGuessItem.transform.position, 1.0f )
        .SetDelay( expandOutTime / 2f )
        .SetEase( Ease.InQuart );

        var sceneGuessItemTrans = sceneGuessItem.GetComponent<RectTransform>();
        sceneGuessItemTrans.DOScale( 1f, 1.0f )
        .SetDelay( expandOutTime )
        .SetEase( Ease.InBack );

        (sceneGuessItemTrans.DOSizeDelta( new Vector2( wid2, hei2 ), 1.0f, true ))
        .SetDelay( expandOutTime )
        .OnComplete( () => {
			animateGuessItemReception( guessPanelItemVo );
        });
	}

    void animateGuessItemReception( GuessPanelItemVO guessPanelItemVo ) {

		RawImage panelGuessItem 	= guessPanelItemVo.guessItemImg;
		RawImage sceneGuessItem 	= guessPanelItemVo.sceneItemImg;

		GameObject powVFX		= Instantiate( GuessItemPS, panelGuessItem.transform.position, Quaternion.identity );
		ParticleSystem ps 		= powVFX.GetComponent<ParticleSystem>();
        ps.transform.SetParent( guessPanelItemVo.guessItemImg.transform );
        ps.transform.localScale = Vector3.one;

        var main1 = ps.main;
        var sz = wid * 0.20f; // hack to cacth missized images
        main1.startSize = sz;

        ParticleSystem sparks_ParticleSystem = ps.transform.GetChild( 0 ).GetComponent<ParticleSystem>();
        var main = sparks_ParticleSystem.main;
        sz = wid * 0.3f;
        main.startSize = sz;

        ParticleSystem kaboom_ParticleSystem = ps.transform.GetChild( 1 ).GetComponent<ParticleSystem>();
        var main2 = kaboom_ParticleSystem.main;
        sz = wid * 0.03f;
        main2.startSize = sz;

		(sceneGuessItem.transform.DOScale( 0.01f, 0.9f )).SetEase ( Ease.InBack );

		if( playMode == PlayMode.TEXT ) {
			// fade out the label
			
			TextMeshProUGUI label_txt 		= panelGuessItem.transform.parent.Find("label").GetComponent<TextMeshProUGUI>();
			label_txt.DOFade( 0f, 0.9f ).From(1f, true);

			// Destroyed just after the 0.9s fade ends.
			UnityEngine.Object.Destroy( label_txt.gameObject, 1f );
		} else {
			panelGuessItem.CrossFadeAlpha( 0f, 0.1f, false );
		}

		// The key is panelIDX, not sceneIDX. While the slot is empty, showItemHint sees null for
		// this index and skips it.
		currentGuessItems.Remove( guessPanelItemVo.panelIDX );

		// now destroy the scene item to avoid unwanted touches
		destroyGameObject( sceneGuessItem, 0.8f );

		// time to destroy the items - delay it a bit so there is time to check for duplicates
		destroyGameObject( panelGuessItem, 1f );

		// A slot is refilled while targets remain unshown; once every remaining target is on the
		// panel the freed slot stays empty. The refill takes its target now, so finds in quick
		// succession neither miss a refill nor show one target twice.
		if( nextSceneItemIndex < totalItemsPerLevel ) {
			int sceneIDX = nextSceneItemIndex++;
			DOVirtual.DelayedCall( 1.1f, () => spawnNewGuessItem( guessPanelItemVo, sceneIDX ) );
		}

		// check if we found all clues to startup a new scenario
		if( itemsLeft2Guess <= 0 ) {
			if( onLevelComplete != null ) {
				DOVirtual.DelayedCall( 1.1f, () => onLevelComplete() );
			}
		}
	}

	/*
	*	Public stuff - used by other controllers to get data;
	*/
	public string getItemsRemainingAndTotal() {
		return ( ( totalItemsPerLevel - itemsLeft2Guess ) + "/" + totalItemsPerLevel );
	}

	public float getPercFound() {
		int numFound	 		= ( totalItemsPerLevel - itemsLeft2Guess );
		return ( float )numFound / ( float )totalItemsPerLevel;
	}

	void UpdateFoundCount() {
		totalAndFound_so.found = totalItemsPerLevel - itemsLeft2Guess;
	}

	void spawnNewGuessItem( GuessPanelItemVO guessPanelItemVo, int sceneIDX ) {

		// spawn a new item in place of the one we just removed

		int idx							= guessPanelItemVo.panelIDX;

		// sceneIDX starts at nuOfGuessItems after the first fill and only goes to unshown
		// targets. With 10 to find and 3 slots, 7 spawns use indices 3..9, so it never passes
		// totalItemsPerLevel - 1.
		HogSceneItemVO itemVo			= items_arr[sceneIDX];

		RawImage guessItemContainer	= guessItemContainers_arr[idx];

		RawImage sceneItem				= sceneItemsImg_arr[sceneIDX];
		sceneItem.GetComponent<RawImage>().raycastTarget	= true;

		RawImage guessItem_img = Instantiate( guessItemPrefab,
													transform.position,
													transform.rotation,
													guessItemContainer.transform );
		Transform label = guessItem_img.transform.GetChild( 0 ); // label or pic? Let's find out
		if( playMode == PlayMode.TEXT ) {
			TextMeshProUGUI label_txt 				= label.GetComponent<TextMeshProUGUI>();
			label_txt.text 							= itemVo.name;

			// Moves the label out to the container so it survives as a sibling.
			// animateGuessItemReception finds it there by the name "label".
			label.SetParent( guessItemContainer.transform );

			var txt_col 			= label_txt.color;
			txt_col.a				= 0;
			label_txt.color 		= txt_col;

			var cont_color 			= guessItemContainer.GetComponent<RawImage>().color;
			cont_color.a			= 0;
			guessItemContainer.GetComponent<RawImage>().color = cont_color;

		} else {
			label.gameObject.SetActive( false );
		}
		

		// here we need to resolve the path and get the correct asset fromt he respective folder
		string path2asset				= currentFolder + "/" + StringUtils.remExt( itemVo.source );
		Texture2D bgTex 				= Resources.Load<Texture2D>( path2asset );
		guessItem_img.texture			= bgTex;
		guessItem_img.SetNativeSize();

		guessItemsImgs_arr[idx]			= guessItem_img;

		RawImage item_cont_rawImage 	= guessItem_img.GetComponent<RawImage>();
		Color col 						= item_cont_rawImage.color;
		col.a							= 0f;

		// tint it to black if doing shadow items
		if( playMode == PlayMode.SHADOW ) {
			// Shadow mode shows the item as a black silhouette. The alpha is set separately and
			// raised to 1 when the item pops in.
			col.r 						= col.g =
										col.b = 0f;
		}
		item_cont_rawImage.color = col;

		GuessPanelItemVO guesItem 		= new GuessPanelItemVO( sceneIDX,
																	idx,
																	sceneItem,
																	guessItem_img );

		// Hashtable.Add throws on an existing key, so any entry for the slot is removed first.
		if( currentGuessItems.ContainsKey( idx ) ) currentGuessItems.Remove( idx );
		currentGuessItems.Add( idx, guesItem );

		var parentRectTransform 		= guessItemContainer.GetComponent<RectTransform>();
		var childRectTranform 			= guessItem_img.GetComponent<RectTransform>();

		childRectTranform.anchoredPosition 			= Vector2.zero;

		DisplayUtils.resizeToFit( childRectTranform, parentRectTransform, false );

		RectTransformExt.resetPivotPoint( guessItem_img.gameObject, RectTransformExt.PivotPos.MIDDLE );

		if( playMode == PlayMode.TEXT ) {
			RectTransformExt.resetPivotPoint( label.gameObject, RectTransformExt.PivotPos.MIDDLE );
			RectTransformExt.Zero( label.transform as RectTransform );

			float delay = 0.020f;
	        label.transform
	        .DOScale( 1f, 0.6f )
	        .From(0.1f, true)
	        .SetDelay( delay )
	        .SetEase( Ease.OutBack ).OnStart( () => playPop() );

	        DOVirtual.DelayedCall( delay, () => {
				TextMeshProUGUI label_txt 				= label.GetComponent<TextMeshProUGUI>();
				var txt_col 			= label_txt.color;
				txt_col.a				= 1f;
				label_txt.color 		= txt_col;
	        } );
		} else {
			float delay = 0.010f;

	        guessItem_img.transform
	        .DOPunchScale(Vector3.one, 0.8f, 1, 0.80f)
	        .SetDelay( delay )
			.OnStart( () => playPop() );

	        DOVirtual.DelayedCall( delay, () => {
				if( playMode != PlayMode.TEXT ) {
					item_cont_rawImage 		= guessItem_img.GetComponent<RawImage>();
					col 					= item_cont_rawImage.color;
					col.a					= 1f;
					item_cont_rawImage.color = col;
				}

	        } );

		}
		
	}

	void destroyGameObject( RawImage guessItemImg, float delay ) {
		
		// Children are destroyed by delay, so the label and VFX parented here vanish with the
		// item.
		foreach( Transform child in guessItemImg.transform ) {
			Destroy( child.gameObject, delay );
		}

		var components = guessItemImg.GetComponents<Component>();
		foreach (var comp in components)
		{
			if( comp is Transform ||
				comp is CanvasRenderer ||
				comp is RawImage ) 
			{
				// do nothing
			} else {
				// Transform can't be removed, and RawImage needs its CanvasRenderer, so only other
				// components go. Timing runs children (delay), then components (+0.1s), then the
				// GameObject (+0.2s).
				Destroy( comp, delay + 0.1f );
			}
		}

		Destroy( guessItemImg.gameObject, delay + 0.2f );
	}

	public HogSceneItemVO[] getSceneItems() {
		return items_arr;
	}

	void resizeGrid() {

		float panelWid 	= gameObject.GetComponent<RectTransform>().rect.width;
		float panelHei 	= gameObject.GetComponent<RectTransform>().rect.height;

		GridLayoutGroup grid = gameObject.GetComponent<GridLayoutGroup>();
		// Fewer than 4 targets fit in one constrained line.
		if( nuOfGuessItems < 4 ) {
			// single row
			grid.constraintCount = 1;
		}

		Vector2 cellSize		= Vector2.zero;

		RectOffset rectOffset	= new RectOffset();

		// Spacing and padding scale with panel width, e.g. 900px wide gives 36px.
		Vector2 spacing			= new Vector2( panelWid * 0.04f, panelWid * 0.04f );
		if( playMode == PlayMode.TEXT ) {
			float cellSize_xx 			= panelWid / 3.5f;
			float cellSize_yy			= panelHei / 5f;

			// cell vs space
			cellSize.x 					= cellSize_xx;
			cellSize.y 					= cellSize_yy;

			spacing.x 					= panelWid * 0.020f;
			spacing.y 					= panelWid * 0.020f;

			// room to breathe
			int left 					= System.Convert.ToInt32( spacing.x );
			int top 					= System.Convert.ToInt32( spacing.y );
			rectOffset					= new RectOffset( left, left, top, top );

		} else {
			float cellSize_xx 			= panelWid / 3.8f;
			float cellSize_yy			= panelHei / 2.8f;

			// Image cells are square and use the smaller ratio, so they fit both the width and the
			// height of the panel.
			float minVal				= Mathf.Min( cellSize_xx, cellSize_yy);

			// cell vs space
			cellSize.x 					= cellSize.y = minVal;

			// room to breathe
			int left 					= System.Convert.ToInt32( spacing.x );
			int top 					= System.Convert.ToInt32( spacing.y );
			rectOffset					= new RectOffset( left, left, top, top );
		}

		grid.cellSize 					= cellSize;
		grid.spacing 					= spacing;
		grid.padding 					= rectOffset;
	}

	public void showItemHint() {

		// find the first valid item that it isnt animating
		finishCurrentHintAnimation();

		GuessPanelItemVO firstItem = null;
		// Picks the lowest panel slot that holds an item not already flying to the panel. Empty
		// slots return null from the Hashtable.
		for( var i = 0; i < nuOfGuessItems; i++ ) {
            GuessPanelItemVO item = currentGuessItems[i] as GuessPanelItemVO;
            if( item != null && item.transitioning == false ) {
				firstItem = currentGuessItems[i] as GuessPanelItemVO;
				break;
            }
		}


		if( firstItem != null )
			StartCoroutine( "showHintAnimation", firstItem );
	}

	IEnumerator showHintAnimation( GuessPanelItemVO firstItem ) {
		hintCanceled = false;
		// make sure we stop any user movement
		simpleZoom.disableUserInput();

		// we'll be showing these items in order
		// let's check if the scroll is not zooming and then zoom out
		if( simpleZoom.Content.localScale != originalScale ) {
			yield return new WaitUntil( () => simpleZoom.Content.localScale == originalScale );
		}

		RawImage sceneItemIMG 		= firstItem.sceneItemImg;

		hintGFX 		= Instantiate( hintParticlesPrefab, hintBtnGFX.transform.position, Quaternion.identity );
		// finishCurrentHintAnimation finds the effect by this name under bgImage.
		hintGFX.name 	= "hintGFX";
		hintGFX.transform.SetParent( bgImage.transform );

		RectTransform trans 	= sceneItemIMG.transform as RectTransform;
		Rect rect 				= trans.rect;

		var scale      			= bgImage.transform.localScale;
		var halfWid 			= ( rect.width / 2 ) * scale.x;
		var halfHei 			= ( rect.height / 2 ) * scale.y;

		// Targets the item's lower-right corner. The half sizes are multiplied by bgImage's scale
		// because rect size is in local units.
		var targetPos 			= new Vector3( trans.position.x + halfWid, trans.position.y - halfHei );

		ParticleSystem trail_ps 	= hintGFX.transform.GetChild( 0 ).GetComponent<ParticleSystem>();
		ParticleSystem circle_ps 	= hintGFX.transform.GetChild( 1 ).GetComponent<ParticleSystem>();

		// let's customize it a little bit 
		var partSetup         	=  trail_ps.main;
		var startSize         	= new ParticleSystem.MinMaxCurve( hei * 0.008f, hei * 0.02f );
		partSetup.startSize     = startSize;

		// stop it until we reach it
		circle_ps.Stop();

		ParticleSystem.ShapeModule psShape = circle_ps.shape;
		psShape.radius = hei * 0.08f;

		partSetup         		=  circle_ps.main;
		startSize         		= new ParticleSystem.MinMaxCurve( wid * 0.04f, wid * 0.09f);
		partSetup.startSize     = startSize;

		float animDuration 		= 0.8f;

		hintGFX.transform
		.DOMove( targetPos, animDuration, true )
		.OnComplete( () => { 
			trail_ps.Stop();
			// Only the trail child is removed here. That is why finishCurrentHintAnimation checks
			// for one or two children.
			Destroy( hintGFX.transform.GetChild( 0 ).gameObject );
		} );

		DOVirtual.DelayedCall( animDuration * 0.8f, () => {
			circle_ps.Play();
		} ).OnComplete( () => {
			// enable user control again
			simpleZoom.enableUserInput();
		} );

		hintAnimOngoing = true;

		am.playPowerSFX( AudioManager.PW_SFX.HINT );

		// The hint loop sound starts only if no find or finish has cancelled the hint within 2s.
		DOVirtual.DelayedCall( 2f, () => {
			if( !hintCanceled )
				am.playSFXLoop( AudioManager.SFX_LOOPS.HINT_LOOP );
		} );

		// make sure we destroyed the object
		DOVirtual.DelayedCall( conf.config.hintDiabledDuration, () => {
			if( !hintCanceled ) {
				finishCurrentHintAnimation();
			}
		} );

	}

	public void finishCurrentHintAnimation() {
		Transform hintParent 	= bgImage.transform.Find("hintGFX");
		if( hintParent )
			hintGFX 			= hintParent.gameObject;

		if( hintGFX ) {
			int numChildren 	= hintGFX.transform.childCount;

			if( numChildren > 0 ) {
				Destroy( hintGFX.transform.GetChild( 0 ).gameObject );
				if( numChildren == 2 ) {
					Destroy( hintGFX.transform.GetChild( 1 ).gameObject );
				}
			}

			Destroy( hintGFX.gameObject );
			hintGFX			= null;

			am.stopSFXLoop();

			// Stops the delayed loop sound and the timed finish of an older hint from acting after
			// this point.
			hintCanceled	= true;
		}

	}

	public bool determineCorrectGuess( int idx, int scoreIncrement ) {

		// Returns on the first match. The entry is removed later by the animation, so the table
		// isn't changed during this loop.
		foreach( DictionaryEntry item in currentGuessItems ) {
			GuessPanelItemVO guessItem = item.Value as GuessPanelItemVO;
			if( idx == guessItem.sceneIDX ) {
				onCorrectItemClicked( guessItem, scoreIncrement );
				return true;
			}
		}

		return false;
	}

	void onCorrectItemClicked( GuessPanelItemVO guessPanelItemVo, int scoreIncrement ) {
		// Decremented here, before the animation ends. The refill and completion checks in
		// animateGuessItemReception read the already-updated count.
		itemsLeft2Guess--;
		guessPanelItemVo.transitioning 	= true;
		
		showGuessFoundAnimation( guessPanelItemVo );

		// if a hit is animating - stop it
		finishCurrentHintAnimation();

		// show a fly and rotating text
		showTextFlyUp( guessPanelItemVo, scoreIncrement );

		am.playClick( AudioManager.CLICKS.ITEM_PICKUP );

		// no raycasting
		guessPanelItemVo.sceneItemImg.raycastTarget 		= false;
		// Disabling both stops the same item being counted twice while it flies to the panel.
		guessPanelItemVo.sceneItemImg.GetComponent<Button>().enabled		= false;
		UpdateFoundCount();
	}

	void showTextFlyUp( GuessPanelItemVO guessPanelItemVo, int scoreIncrement ) {

		GameObject flyText 		= Instantiate( CoinFlyUp, bgImage.transform );
		flyText.transform.position 	= guessPanelItemVo.sceneItemImg.transform.position;
		flyText.GetComponent<FlyUp>().scoreIncrement	= scoreIncrement;
	}

	public Hashtable getCurrentItems() {
		return currentGuessItems;
	}

	//
	// End of public stuff
	//

	private IEnumerator addGuessItems() {

		RectTransform rectTrans 	= gameObject.GetComponent<RectTransform>();

		nextSceneItemIndex 			= 0;
		for( int i = 0; i < nuOfGuessItems; i++ ) {

			RawImage guessItemContaier	= guessItemContainers_arr[i];

			HogSceneItemVO item			= items_arr[i];

			RawImage sceneImg			= sceneItemsImg_arr[i];
			sceneImg.GetComponent<RawImage>().raycastTarget		= true;

			RawImage guessItem_img = Instantiate( guessItemPrefab,
													transform.position,
													transform.rotation,
													guessItemContaier.transform );

			Transform label = guessItem_img.transform.GetChild( 0 ); // label or pic? Let's find out
			if( playMode == PlayMode.TEXT ) {
				TextMeshProUGUI label_txt 				= label.GetComponent<TextMeshProUGUI>();
				label_txt.text 							= item.name;

				label.SetParent( guessItemContaier.transform );

				var txt_col 			= label_txt.color;
				txt_col.a				= 0;
				label_txt.color 		= txt_col;

				var cont_color 			= guessItemContaier.GetComponent<RawImage>().color;
				cont_color.a			= 0;
				guessItemContaier.GetComponent<RawImage>().color = cont_color;

			} else {
				label.gameObject.SetActive( false );
			}
			

			// here we need to resolve the path and get the correct asset fromt he respective folder
			string path2asset		= currentFolder + "/" + StringUtils.remExt( item.source );
			Texture2D bgTex 		= Resources.Load<Texture2D>( path2asset );
			guessItem_img.texture	= bgTex;
			guessItem_img.SetNativeSize();

			// save it to our local variable - in the next loop we'll resize it
			guessItemsImgs_arr[i]	= guessItem_img;

			rectTrans 				= guessItemContaier.GetComponent<RectTransform>();

			RawImage item_cont_rawImage = guessItem_img.GetComponent<RawImage>();
			Color col 				= item_cont_rawImage.color;
			// The image is kept invisible (alpha 0) until its punch animation starts.
			col.a					= 0f;

			// tint it to black if doing shadow items
			if( playMode == PlayMode.SHADOW ) {
				col.b 				= col.g =
									col.r = 0f;
			}

			item_cont_rawImage.color	= col;

			GuessPanelItemVO guesItem 		= new GuessPanelItemVO( i, i,
																	sceneImg,
																	guessItem_img );

			if( currentGuessItems.ContainsKey( i ) ) currentGuessItems.Remove( i );
			currentGuessItems.Add( i, guesItem );
			nextSceneItemIndex++;
		}

		// wait for the update to get new positions
		yield return new WaitUntil( () => rectTrans.sizeDelta.x > 0f );

		for( int i = 0; i < nuOfGuessItems; i++ ) {
			// now that all the game objects are on screen, resize their sizes
			var parentImg					= guessItemContainers_arr[i];
			var parentRectTransform 		= parentImg.GetComponent<RectTransform>();

			RawImage guessItem_img 			= guessItemsImgs_arr[i];
			var childRectTranform 			= guessItem_img.GetComponent<RectTransform>();
			childRectTranform.anchoredPosition 			= Vector2.zero;

			DisplayUtils.resizeToFit( childRectTranform, parentRectTransform, false );

			// after we resized it, change its pivot point so it would animate from the center
			RectTransformExt.resetPivotPoint( guessItem_img.gameObject, RectTransformExt.PivotPos.MIDDLE );


			if( playMode == PlayMode.TEXT ) {
				GameObject label = parentImg.transform.Find("label").gameObject;
				RectTransformExt.resetPivotPoint( label, RectTransformExt.PivotPos.MIDDLE );
				RectTransformExt.Zero( label.transform as RectTransform );

				
				// animate back toa  size of 1.0
				float delay = 0.1f + ( i * 0.2f );
		        label.transform
		        .DOScale( 1f, 0.6f )
		        .From(0.1f, true)
		        .SetDelay( delay )
		        .SetEase( Ease.OutBack ).OnStart( () => playPop() );

		        DOVirtual.DelayedCall( delay, () => {
					TextMeshProUGUI label_txt 				= label.GetComponent<TextMeshProUGUI>();
					var txt_col 			= label_txt.color;
					txt_col.a				= 1f;
					label_txt.color 		= txt_col;
		        } );
			} else {

				// Image slots stagger half as fast as labels: slot 2 starts at 0.3s.
				float delay = 0.1f + ( i * 0.1f );

		        guessItem_img.transform
		        .DOPunchScale(Vector3.one, 0.8f, 1, 0.8f)
		        .SetDelay( delay )
				.OnStart( () => playPop() );

		        DOVirtual.DelayedCall( delay, () => {
					if( playMode != PlayMode.TEXT ) {
						RawImage item_cont_rawImage = guessItem_img.GetComponent<RawImage>();
						var col 					= item_cont_rawImage.color;
						col.a						= 1f;
						item_cont_rawImage.color 	= col;
					}

		        } );
			}


		}

	}

	void playPop() {
		if( playMode == PlayMode.TEXT ) {
			// pops too much
			return;
		}

		// Plays the pop sound on every other pop-in only, so staggered items don't stack sounds.
		// The counter is kept across levels.
		if( popInCounter % 2 == 0 ) {
			am.playSFX( AudioManager.SFX.POP );
		}

		popInCounter++;
	}

	public void showKeysPowerUp() {

		// reset it
		nextKeyIDX = 0;

		// Tracks sceneIDX values already revealed in this power-up, so each step reveals a
		// different item.
		shownItemsList = new Hashtable();

		if( currentGuessItems.Count > 0 ) {
			activateNextKey();
		}
	}

	void activateNextKey() {

		// find next item that wasnt shown
		foreach( DictionaryEntry item in currentGuessItems ) {
			GuessPanelItemVO guessItem = item.Value as GuessPanelItemVO;
			if( shownItemsList.ContainsKey( guessItem.sceneIDX ) == false ) {
			    // Reveals the item through the game's normal click path.
			    game.onSceneItemClicked( guessItem.sceneIDX );

			    shownItemsList.Add( guessItem.sceneIDX, true );
		        break;
			}
		}

	    nextKeyIDX++;


		// Chains reveals every keysInterval seconds, up to numOfKeysItems.
		if( currentGuessItems.Count > 0 ) {
			if( nextKeyIDX < conf.config.numOfKeysItems ) {
				DOVirtual.DelayedCall( config.keysInterval, activateNextKey );
			}
		} else {
			// The power action is re-enabled only when the panel is empty here.
			_uiManager.powerActionEnabled = true;
		}
	}

}
