/*
 * Draws the main menu with the immediate-mode GUI in a fixed 1280 by 800 layout, stretched to fit
 * the real screen. A screen counter moves from the title screen (play, music and sound toggles) to
 * mode choice and then to car choice. Next stores the chosen mode in PlayerPrefs under modenum;
 * picking a car stores its number under carnum and loads the FinalTrack scene. The music and sound
 * switches are saved to PlayerPrefs as soon as they are clicked.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {


	private float native_width = 1280.0f;
	private float native_height = 800.0f;
	
	/// <summary>
	/// Screen index: 0 is the title, 1 mode selection, 2 car selection. Only the play, back and
	/// next buttons change it.
	/// </summary>
	private int scrn=0;
	
	public Texture title, selected, select, BackgroundTexture, sel_mode;
	
	public GUIStyle play, more, SoundOnStyle, s_off, MusicOnStyle, m_off, next, back, mode_dr, mode_ta, mode_sp;
	
	/// <summary>
	/// 0 means no mode has been picked yet; 1 to 3 match the three mode buttons from left to right.
	/// </summary>
	private int mode_num=0;
	

	// Use this for initialization
	void Start () {
		

	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	
	void OnGUI() {
		
		
		float rx = Screen.width / native_width;
		float ry = Screen.height / native_height;
		
		// Scales every rect on each axis separately, so a 1920 by 1080 screen gives factors 1.5
		// and 1.35 and the layout stretches rather than letterboxing.
		GUI.matrix = Matrix4x4.TRS (new Vector3 (0, 0, 0), Quaternion.identity, new Vector3 (rx, ry, 1));
		
		
		if(scrn==0) {
			
			
			GUI.DrawTexture(new Rect(0, 0, 1280, 800), BackgroundTexture);
		
			// Subtracting half the texture width from 640 centres the title in the 1280-wide
			// layout.
			GUI.DrawTexture(new Rect(640-title.width/2,40,title.width,title.height), title);
		
			
			
			
			if(GUI.Button(new Rect(407, 410, 466, 136), "", play)) {
				
				scrn++;
				
			}
			
			if(GUI.Button(new Rect(407, 550, 466, 136), "", more)) {
			
				Application.OpenURL("https://play.google.com/store/apps/dev?id=DEVELOPER_ID");
			
			
			}
			
			//music
			if(PlayerPrefs.GetInt("music")==0) {
			
				if(GUI.Button(new Rect(1160, 560, 105,105), "", MusicOnStyle)) {
					
					
					PlayerPrefs.SetInt("music", 1);
					
					
				}
				
			}
			
			else {
				
				if(GUI.Button(new Rect(1160, 560, 105,105), "", m_off)) {
					
					
					PlayerPrefs.SetInt("music", 0);
					
					
				}
				
				
				
			}
			
			
			
			//sound
			
			
			
			if(PlayerPrefs.GetInt("sound")==0) {
				
				if(GUI.Button(new Rect(1160, 680, 105,105), "", SoundOnStyle)) {
					
					
					PlayerPrefs.SetInt("sound", 1);
					
					
				}

			}
			
			else {
				
				if(GUI.Button(new Rect(1160, 680, 105,105), "", s_off)) {
					
					
					PlayerPrefs.SetInt("sound", 0);
					
					
				}				

				
			}
			
			
			
		}
		
		
		
		
		
		//modecheck
		
		
		else if(scrn==1) {
			
			
			
			GUI.DrawTexture(new Rect(0, 0, 1280, 800), BackgroundTexture);
			
		
			GUI.DrawTexture(new Rect(0, 0, 1280, sel_mode.height), sel_mode);
		
			
			if(GUI.Button(new Rect(80, 220, 343, 379), "", mode_dr)) {
				
							mode_num=1;

				
				
				
			}
			
			if(GUI.Button(new Rect(469, 220, 343, 379), "", mode_ta)) {

				mode_num=2;
				
			}
			
			if(GUI.Button(new Rect(858, 220, 343, 379), "", mode_sp)) {
				
				mode_num=3;

				
			}
			
			
			
			// Draws one marker under each mode button, centred at x 250, 640 and 1040 and at y
			// 599. The chosen mode's marker uses the selected texture but is sized by the select
			// texture.
			if(mode_num==0) {
				
				
				GUI.DrawTexture(new Rect(250-select.width/2, 599-select.height/2, select.width, select.height),select);
				GUI.DrawTexture(new Rect(640-select.width/2, 599-select.height/2, select.width, select.height),select);
				GUI.DrawTexture(new Rect(1040-select.width/2, 599-select.height/2, select.width, select.height),select);
				
			}
				
			else if(mode_num==1) {
				
				
				GUI.DrawTexture(new Rect(250-select.width/2, 599-select.height/2, select.width, select.height),selected);
				GUI.DrawTexture(new Rect(640-select.width/2, 599-select.height/2, select.width, select.height),select);
				GUI.DrawTexture(new Rect(1040-select.width/2, 599-select.height/2, select.width, select.height),select);
				
			}
			
			else if(mode_num==2) {
				
				
				GUI.DrawTexture(new Rect(250-select.width/2, 599-select.height/2, select.width, select.height),select);
				GUI.DrawTexture(new Rect(640-select.width/2, 599-select.height/2, select.width, select.height),selected);
				GUI.DrawTexture(new Rect(1040-select.width/2, 599-select.height/2, select.width, select.height),select);
				
			}
			
			else if(mode_num==3) {
				
				
				GUI.DrawTexture(new Rect(250-select.width/2, 599-select.height/2, select.width, select.height),select);
				GUI.DrawTexture(new Rect(640-select.width/2, 599-select.height/2, select.width, select.height),select);
				GUI.DrawTexture(new Rect(1040-select.width/2, 599-select.height/2, select.width, select.height),selected);
				
			}
			
			
			// Back returns to the title screen; mode_num keeps its value.
			if(GUI.Button(new Rect(0, 690, 240, 94), "", back)) {
				
				scrn--;
				
			}
			
			if(GUI.Button(new Rect(1040, 690, 240, 94), "", next)) {
				
				PlayerPrefs.SetInt("modenum", mode_num);
				scrn++;
				
			}
			
			
			
		}
		
		
		
		
		else if(scrn==2) {
			
			
			GUI.DrawTexture(new Rect(0, 0, 1280, 800), BackgroundTexture);
		
		
			//차량 조종전!

			
			if(GUI.Button(new Rect(0, 0, 150, 150), "MUSTANG")) {
				
				// Car numbers 0 to 4 are mustang, SUV, yellow cab, white car and long car;
				// PlayerPrefs carries the choice into the loaded scene.
				PlayerPrefs.SetInt("carnum", 0);
				Application.LoadLevel("FinalTrack");
				
			}
			
			if(GUI.Button(new Rect(1130, 0, 150, 150), "SUV")) {
				
				PlayerPrefs.SetInt("carnum", 1);
				Application.LoadLevel("FinalTrack");
				
			}
			
			
			if(GUI.Button(new Rect(0, 650, 150, 150), "Yellow Cab")) {
				
				PlayerPrefs.SetInt("carnum", 2);
				Application.LoadLevel("FinalTrack");
				
			}

			if(GUI.Button(new Rect(1130, 650, 150, 150), "White Car")) {
				
				PlayerPrefs.SetInt("carnum", 3);
				Application.LoadLevel("FinalTrack");
				
			}

			if(GUI.Button(new Rect(565, 325, 150, 150), "Long Car")) {
				
				PlayerPrefs.SetInt("carnum", 4);
				Application.LoadLevel("FinalTrack");
				
			}
			
			
			
			
		}
		
		
		
		
		
			else if(scrn==3) {
			
			
			//차량 조종전!

			
			if(GUI.Button(new Rect(0, 0, 150, 150), "MUSTANG")) {
				
				// Same buttons and car numbers as the screen above, drawn without the background.
				PlayerPrefs.SetInt("carnum", 0);
				Application.LoadLevel("FinalTrack");
				
			}
			
			if(GUI.Button(new Rect(1130, 0, 150, 150), "SUV")) {
				
				PlayerPrefs.SetInt("carnum", 1);
				Application.LoadLevel("FinalTrack");
				
			}
			
			
			if(GUI.Button(new Rect(0, 650, 150, 150), "Yellow Cab")) {
				
				PlayerPrefs.SetInt("carnum", 2);
				Application.LoadLevel("FinalTrack");
				
			}

			if(GUI.Button(new Rect(1130, 650, 150, 150), "White Car")) {
				
				PlayerPrefs.SetInt("carnum", 3);
				Application.LoadLevel("FinalTrack");
				
			}

			if(GUI.Button(new Rect(565, 325, 150, 150), "Long Car")) {
				
				PlayerPrefs.SetInt("carnum", 4);
				Application.LoadLevel("FinalTrack");
				
			}
			
			
			
			
		}
		
		
		
		
		
		
		
		
	}
}
