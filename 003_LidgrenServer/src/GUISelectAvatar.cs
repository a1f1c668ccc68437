/*
 * Drives the avatar-selection lobby for four player slots plus a government seat, in
 * single-player, local multiplayer and online modes. OnEnable resets every slot, hooks name
 * rerolls to the avatar up/down events and seats the local player. The per-slot AddPlayer_N,
 * AddComputer_N and RemoveAvatar_N handlers change the slot widgets and mirror each change into
 * MainMenuManager. arrIsJoin records which slots are filled, and CheckReadyToStart reads it after
 * every change to show or hide the start button. StartGame copies slot names into GameManager and
 * hands off to MainMenuManager or the network room; OnDisable undoes the setup unless a game was
 * started.
 */
using System;
using UnityEngine;

//UI for avatar select
public class GUISelectAvatar : MonoBehaviour{
    /// <summary>
    /// Number of player slots; guiPlayers and the per-slot MainMenuManager arrays are indexed 0 to
    /// MAX_PLAYER-1, and the government seat uses index 4 in
    /// GameManager.instance.multiplayerHumanConfig instead.
    /// </summary>
    private const int MAX_PLAYER = 4;
    
    public enum GUISelectAvatarType{
        SINGLE_PLAYER, MULTI_PLAYER, ONLINE
    }

    [System.Serializable]
    public class GUIPlayer{
        [Header("Back UI")]
        public UISprite bgColor;
        public UIInput lblNameDynamic;
        public UILabel lblNameStatic;

        [Header("Front UI")]
        public UISprite bgBtnColor;
        public UIButton btnAddPlayer;
        public UIButton btnAddComputer;
        public UIButton btnColor;
        public UIButton btnDown;
        public UIButton btnUp;
        public UIButton btnClose;
        public UILabel lblWaitOther;

        [Header("Avatar Select UI")]
        public AvatarSelect avatarSelect;
        public UIUtility uiUtilityAvatarSelect;
    }

    [System.Serializable]
    public class GUIGoverment{
        [Header("UI Holder")]
        public GameObject holder;

        [Header("UI Content")]
        public UIButton btnGoverment;
        public UIButton btnClose;
        public UIInput lblNameDynamic;
        public UILabel lblNameStatic;
        public UILabel lblTapToPlay;
        public UILabel lblIsPlay;
    }

    public UILabel lblTitle;
    public UILabel lblHost;
    public UILabel lblRoom;
    public UILabel lblMap;

    [Header("Root Button")]
    public UIButton btnBack;
    public UIButton btnStart;

    [Header("Select Avatar")]
    public RandomNames randomNames;

    public GUISelectAvatarType type;
    public MainMenuManager mainMenuManager;    
    public UIUtility uiUtilityAvatarSelect;
    public GUIPlayer[] guiPlayers;

    [Header("Goverment")]
    public GUIGoverment guiGoverment;
  
    [HideInInspector]
    public bool isStart = false;
    /// <summary>
    /// Per-slot join flag kept by AddPlayer, AddComputer and RemoveAvatar; CheckReadyToStart counts
    /// it.
    /// </summary>
    private bool[] arrIsJoin = new bool[MAX_PLAYER];

    /// <summary>
    /// Offline modes only: gives every slot a random avatar index that no earlier slot already
    /// holds. On a clash, i is decremented before continue, so the loop's i++ retries the same slot
    /// with a fresh draw. The loop ends only once each slot finds an index unused by the slots
    /// before it. Repositioning runs only after a unique pick.
    /// </summary>
    private void Awake(){
        if (type != GUISelectAvatarType.ONLINE){
            for (int i = 0; i < MAX_PLAYER; i++){
                guiPlayers[i].avatarSelect.idxSelAva = UnityEngine.Random.Range(0, guiPlayers[i].avatarSelect.avatars.Length);

                bool skip = false;

                for (int j = 0; j < i; j++){
                    if (j != i && guiPlayers[j].avatarSelect.idxSelAva == guiPlayers[i].avatarSelect.idxSelAva){
                        i --;
                        skip = true; 
                        break;
                    }
                }

                if (skip) continue;

                guiPlayers[i].avatarSelect.Repositioning();
            }
        }
    }

    /// <summary>
    /// Tears the lobby down when it is closed without starting: hides start, marks all four players
    /// as left in MainMenuManager, drops the name-reroll handlers added in OnEnable, clears every
    /// slot and, if a government seat is in play, resets it to AI.
    /// </summary>
    private void OnDisable() {
        if (!isStart){
            SetVisible(btnBack, true);
            SetVisible(btnStart, false);

            if (uiUtilityAvatarSelect != null) uiUtilityAvatarSelect.Disable();

            mainMenuManager.SetPlayer01Leave();
            mainMenuManager.SetPlayer02Leave();
            mainMenuManager.SetPlayer03Leave();
            mainMenuManager.SetPlayer04Leave();

            for (int i = 0; i < MAX_PLAYER; i++){
                if (type != GUISelectAvatarType.ONLINE){
                    mainMenuManager.avatarSelects[i].btnUpClick -= GetRandomName;
                    mainMenuManager.avatarSelects[i].btnDownClick -= GetRandomName;
                }

                RemoveAvatar(i);                
            }

            if (GameManager.instance.isGovInPlay) InserAIGoverment();
        }
    }

    /// <summary>
    /// Resets the lobby each time it opens. Every slot is cleared, its colour button is tinted with
    /// the current skin colour forced fully opaque, and in offline modes the avatar up/down events
    /// are wired to GetRandomName. The local player is then seated.
    /// </summary>
    private void OnEnable() {
        btnStart.isEnabled=true;
        SetVisible(btnBack, true);
        SetVisible(btnStart, false);

        uiUtilityAvatarSelect.Enable();

        mainMenuManager.SetPlayer01Leave();
        mainMenuManager.SetPlayer02Leave();
        mainMenuManager.SetPlayer03Leave();
        mainMenuManager.SetPlayer04Leave();

        for (int i = 0; i < MAX_PLAYER; i++){
            if (type != GUISelectAvatarType.ONLINE){
                mainMenuManager.avatarSelects[i].btnUpClick += GetRandomName;
                mainMenuManager.avatarSelects[i].btnDownClick += GetRandomName;
            }

            RemoveAvatar(i);

            UnityEngine.Color32 color = guiPlayers[i].avatarSelect.colorSkins[guiPlayers[i].avatarSelect.idxSkinCol];
            color = new Color32(color.r, color.g, color.b, (byte)255);
            guiPlayers[i].bgBtnColor.color = color;
        }

        // Online, only the host seats itself here, in the slot matching its colour index; offline,
        // the local player always takes slot 0.
        if (GameManager.instance.isOnlinePlay && LidgrenNetworkManager.instance.IsHost()){
            switch (LidgrenNetworkManager.instance.currentUser.colorIndex){
                case 0:
                    AddPlayer_1();
                    break;
                case 1:
                    AddPlayer_2();
                    break;
                case 2:
                    AddPlayer_3();
                    break;
                case 3:
                    AddPlayer_4();
                    break;
                default: break;
            }
        }else if (!GameManager.instance.isOnlinePlay){
            AddPlayer_1();
        }

        // The government holder is shown only when government play is on, and it always starts as
        // AI.
        if (GameManager.instance.isGovInPlay) {
            guiGoverment.holder.SetActive(true);
            guiGoverment.btnGoverment.isEnabled = true;
            InserAIGoverment();
        }
        else{
            guiGoverment.holder.SetActive(false);
        }
    }

    /// <summary>
    /// Fills a slot with a computer player. The name is a fixed label filled by GetRandomName.
    /// Online, only the host may close the slot or cycle its avatar; offline those controls are
    /// always shown.
    /// </summary>
    public void AddComputer(int idx){
        arrIsJoin[idx] = true;

        SetVisible(guiPlayers[idx].bgColor, true);
        SetVisible(guiPlayers[idx].btnAddPlayer, false);
        SetVisible(guiPlayers[idx].btnAddComputer, false);
        SetVisible(guiPlayers[idx].btnColor, false);
        SetVisible(guiPlayers[idx].lblNameDynamic, false);
        SetVisible(guiPlayers[idx].lblNameStatic, true);
        SetVisible(guiPlayers[idx].lblWaitOther, false);

        if (type == GUISelectAvatarType.ONLINE){
            if (LidgrenNetworkManager.instance.IsHost()){
                SetVisible(guiPlayers[idx].btnClose, true);
                SetVisible(guiPlayers[idx].btnUp, true);
                SetVisible(guiPlayers[idx].btnDown, true);
            }else{
                SetVisible(guiPlayers[idx].btnClose, false);
                SetVisible(guiPlayers[idx].btnUp, false);
                SetVisible(guiPlayers[idx].btnDown, false);
            }
        }else{
            SetVisible(guiPlayers[idx].btnDown, true);
            SetVisible(guiPlayers[idx].btnUp, true);
            SetVisible(guiPlayers[idx].btnClose, true);
        }

        guiPlayers[idx].uiUtilityAvatarSelect.Enable();
        GetRandomName(idx);

        CheckReadyToStart();
    }    
    
    /// <summary>
    /// Fills a slot with a human. Online, the name comes from the network user holding this colour
    /// index, only the user in that slot may cycle its avatar, and the host gets a close button on
    /// every human slot but its own. Offline, the name is typed into the editable input instead.
    /// </summary>
    public void AddPlayer(int idx){        
        arrIsJoin[idx] = true;

        SetVisible(guiPlayers[idx].bgColor, true);
        SetVisible(guiPlayers[idx].btnAddPlayer, false);
        SetVisible(guiPlayers[idx].btnAddComputer, false);
        SetVisible(guiPlayers[idx].btnColor, false);
        SetVisible(guiPlayers[idx].lblWaitOther, false);

        if (type == GUISelectAvatarType.ONLINE){
            LidgrenServer.User user = LidgrenNetworkManager.instance.GetUserByColorIdx(idx);

            if (LidgrenNetworkManager.instance.IsHost() && user != null){
                SetVisible(guiPlayers[idx].btnClose, LidgrenNetworkManager.instance.currentUser.Id != LidgrenNetworkManager.instance.GetUserByColorIdx(idx).Id);
            }else{
                SetVisible(guiPlayers[idx].btnClose, false);
            }

            LidgrenServer.User activeUser = LidgrenNetworkManager.instance.GetUserByColorIdx(idx);
            if (activeUser != null && LidgrenNetworkManager.instance.currentUser.Id == activeUser.Id){
                SetVisible(guiPlayers[idx].btnUp, true);
                SetVisible(guiPlayers[idx].btnDown, true);
            }else{
                SetVisible(guiPlayers[idx].btnUp, false);
                SetVisible(guiPlayers[idx].btnDown, false);
            }

            SetVisible(guiPlayers[idx].lblNameDynamic, false);
            SetVisible(guiPlayers[idx].lblNameStatic, true);

            if (guiPlayers[idx].lblNameStatic != null) guiPlayers[idx].lblNameStatic.text = LidgrenNetworkManager.instance.GetUserByColorIdx(idx).Name;

        }else{
            SetVisible(guiPlayers[idx].lblNameDynamic, true);
            SetVisible(guiPlayers[idx].lblNameStatic, false);
            SetVisible(guiPlayers[idx].btnDown, true);
            SetVisible(guiPlayers[idx].btnUp, true);
            SetVisible(guiPlayers[idx].btnClose, true);

            if (guiPlayers[idx].lblNameStatic != null) guiPlayers[idx].lblNameStatic.text = "Actor " + (char)(65+idx+1);
        }

        guiPlayers[idx].uiUtilityAvatarSelect.Enable();

        CheckReadyToStart();
    }

    /// <summary>
    /// Empties a slot and restores its add buttons by mode. In single-player, the add-player button
    /// appears only while the government seat, multiplayerHumanConfig[4], is human; online, only
    /// the host gets add-computer and non-hosts see the waiting label. Every call ends with
    /// CheckReadyToStart, so the start button follows the change.
    /// </summary>
    public void RemoveAvatar(int idx){        
        if (type == GUISelectAvatarType.SINGLE_PLAYER){
            SetVisible(guiPlayers[idx].btnAddPlayer, GameManager.instance.multiplayerHumanConfig[4]);
            SetVisible(guiPlayers[idx].btnAddComputer, true);
        }else if (type == GUISelectAvatarType.ONLINE){
            SetVisible(guiPlayers[idx].lblWaitOther, true);

            if (LidgrenNetworkManager.instance.IsHost()){
                SetVisible(guiPlayers[idx].btnAddComputer, true);
            }else{
                SetVisible(guiPlayers[idx].btnAddPlayer, false);
                SetVisible(guiPlayers[idx].btnAddComputer, false);
            }

            SetVisible(guiPlayers[idx].btnAddPlayer, true);
        }else if (type == GUISelectAvatarType.MULTI_PLAYER){
            SetVisible(guiPlayers[idx].btnAddPlayer, true);
            SetVisible(guiPlayers[idx].btnAddComputer, true);
        }    

        arrIsJoin[idx] = false;

        SetVisible(guiPlayers[idx].bgColor, false);
        SetVisible(guiPlayers[idx].lblNameDynamic, false);
        SetVisible(guiPlayers[idx].lblNameStatic, false);
        SetVisible(guiPlayers[idx].btnColor, false);
        SetVisible(guiPlayers[idx].btnDown, false);
        SetVisible(guiPlayers[idx].btnUp, false);
        SetVisible(guiPlayers[idx].btnClose, false);

        if (guiPlayers[idx].uiUtilityAvatarSelect != null) guiPlayers[idx].uiUtilityAvatarSelect.Disable();
        
        CheckReadyToStart();
    }
    
    /// <summary>
    /// The SetVisible overloads skip null widgets, so a slot may leave any optional control
    /// unassigned in the Inspector.
    /// </summary>
    private void SetVisible(UIInput uiInput, bool isVisible){
        if (uiInput != null) uiInput.gameObject.SetActive(isVisible);
    }

    private void SetVisible(UILabel uiLabel, bool isVisible){
        if (uiLabel != null) uiLabel.gameObject.SetActive(isVisible);
    }

    private void SetVisible(UIButton uiButton, bool isVisible){
        if (uiButton != null) uiButton.gameObject.SetActive(isVisible);
    }

    private void SetVisible(UISprite uiSprite, bool isVisible){
        if (uiSprite != null) uiSprite.gameObject.SetActive(isVisible);
    }

    /// <summary>
    /// Gives an AI slot a name. Avatar indexes below 6 draw female names and the rest male names,
    /// redrawing until the name has at most 8 characters, then append " (AI)". The avatar index is
    /// read from MainMenuManager's avatar select for the slot, not from guiPlayers. It is also
    /// called with the slot index by the avatar up/down events, so the name follows the new avatar.
    /// </summary>
    private void GetRandomName(int idx){
        if (guiPlayers[idx].lblNameStatic != null){
            if (mainMenuManager.avatarSelects[idx].idxSelAva < 6){
                string temp;
                do{
                    temp = randomNames.GetFemaleName();
                }while (temp.Length > 8);
                guiPlayers[idx].lblNameStatic.text = temp + " (AI)";
                
            }else{
                string temp;
                do{
                    temp = randomNames.GetMaleName();
                }while (temp.Length > 8);
                guiPlayers[idx].lblNameStatic.text = temp + " (AI)";
            }
        }
    }

    /// <summary>
    /// Counts filled slots and, among them, those marked human in GameManager. Offline, start needs
    /// at least two filled slots of any kind; online, it needs at least two humans and is shown
    /// only to the host. Example: slot 0 human and slot 1 computer gives nJoin 2 and nHuman 1, so
    /// start shows offline but stays hidden online.
    /// </summary>
    public void CheckReadyToStart(){
        int nJoin = 0, nHuman = 0;
        for (int i = 0; i < MAX_PLAYER; i++){
            if (arrIsJoin[i]){
                nJoin ++; 
                if (GameManager.instance.multiplayerHumanConfig[i]) nHuman ++;
            }
        }

        if (type == GUISelectAvatarType.ONLINE){
            SetVisible(btnStart, (nHuman > 1) && LidgrenNetworkManager.instance.IsHost());
        }else{            
            SetVisible(btnStart,(nJoin > 1));
        }
    }

    /// <summary>
    /// Advances the slot's skin colour, then copies the new colour, fully opaque, onto the slot's
    /// colour button.
    /// </summary>
    private void SelectSkinColor(int idx){
        guiPlayers[idx].avatarSelect.BtnSkinClicked();

        Color32 color = guiPlayers[idx].avatarSelect.colorSkins[guiPlayers[idx].avatarSelect.idxSkinCol];
        color = new Color32(color.r, color.g, color.b, (byte)255);
        guiPlayers[idx].bgBtnColor.color = color;
    }

    /// <summary>
    /// Moves both the lobby widget and MainMenuManager's avatar for the slot, so the two stay on
    /// the same avatar.
    /// </summary>
    private void SelectAvatarDown(int idx){
        guiPlayers[idx].avatarSelect.BtnDownClicked();
        mainMenuManager.DownAvatar(idx);
    }

    private void SelectAvatarUp(int idx){
        guiPlayers[idx].avatarSelect.BtnUpClicked();
        mainMenuManager.UpAvatar(idx);
    }
  
    #region AddComputer

    /// <summary>
    /// The AddComputer_N handlers fill slot N-1 with AI, record it in MainMenuManager as AI and
    /// joined, and, when the local machine hosts an online game, announce the new AI slot to the
    /// other clients.
    /// </summary>
    public void AddComputer_1(){        
        AddComputer(0);

        mainMenuManager.SetPlayer01AI();
        mainMenuManager.SetPlayer01Join();

        if (GameManager.instance.isOnlinePlay && LidgrenNetworkManager.instance.IsHost())
            LidgrenNetworkManager.instance.SendAddAI(0);

    }

    public void AddComputer_2(){        
        AddComputer(1);


        mainMenuManager.SetPlayer02AI();
        mainMenuManager.SetPlayer02Join();

        if (GameManager.instance.isOnlinePlay && LidgrenNetworkManager.instance.IsHost())
            LidgrenNetworkManager.instance.SendAddAI(1);

    }

    public void AddComputer_3(){        
        AddComputer(2);

        mainMenuManager.SetPlayer03AI();
        mainMenuManager.SetPlayer03Join();

        if (GameManager.instance.isOnlinePlay && LidgrenNetworkManager.instance.IsHost())
            LidgrenNetworkManager.instance.SendAddAI(2);

    }

    public void AddComputer_4(){        
        AddComputer(3);

        mainMenuManager.SetPlayer04AI();
        mainMenuManager.SetPlayer04Join();

        if (GameManager.instance.isOnlinePlay && LidgrenNetworkManager.instance.IsHost())
            LidgrenNetworkManager.instance.SendAddAI(3);
    }

    #endregion

    #region AddPlayer
    /// <summary>
    /// The AddPlayer_N handlers seat a human in slot N-1. In single-player and online, that player
    /// cannot close its own slot, the add-player buttons on the other three slots are hidden so no
    /// second human is added from this screen, and the government seat is reset to AI.
    /// </summary>
    public void AddPlayer_1(){        
        AddPlayer(0);
        mainMenuManager.SetPlayer01Human();
        mainMenuManager.SetPlayer01Join();

        if (type == GUISelectAvatarType.SINGLE_PLAYER || type == GUISelectAvatarType.ONLINE){            
            SetVisible(guiPlayers[0].btnClose, false);

            SetVisible(guiPlayers[1].btnAddPlayer, false);
            SetVisible(guiPlayers[2].btnAddPlayer, false);
            SetVisible(guiPlayers[3].btnAddPlayer, false);
            InserAIGoverment();
        }
    }

    public void AddPlayer_2(){        
        AddPlayer(1);

        mainMenuManager.SetPlayer02Human();
        mainMenuManager.SetPlayer02Join();

        if (type == GUISelectAvatarType.SINGLE_PLAYER || type == GUISelectAvatarType.ONLINE){            
            SetVisible(guiPlayers[1].btnClose, false);

            SetVisible(guiPlayers[0].btnAddPlayer, false);
            SetVisible(guiPlayers[2].btnAddPlayer, false);
            SetVisible(guiPlayers[3].btnAddPlayer, false);
            InserAIGoverment();
        }
    }

    public void AddPlayer_3(){        
        AddPlayer(2);

        mainMenuManager.SetPlayer03Human();
        mainMenuManager.SetPlayer03Join();

        if (type == GUISelectAvatarType.SINGLE_PLAYER || type == GUISelectAvatarType.ONLINE){            
            SetVisible(guiPlayers[2].btnClose, false);

            SetVisible(guiPlayers[0].btnAddPlayer, false);
            SetVisible(guiPlayers[1].btnAddPlayer, false);
            SetVisible(guiPlayers[3].btnAddPlayer, false);
            InserAIGoverment();
        }
    }

    public void AddPlayer_4(){        
        AddPlayer(3);

        mainMenuManager.SetPlayer04Human();
        mainMenuManager.SetPlayer04Join();

        if (type == GUISelectAvatarType.SINGLE_PLAYER || type == GUISelectAvatarType.ONLINE){            
            SetVisible(guiPlayers[3].btnClose, false);

            SetVisible(guiPlayers[0].btnAddPlayer, false);
            SetVisible(guiPlayers[1].btnAddPlayer, false);
            SetVisible(guiPlayers[2].btnAddPlayer, false);

            InserAIGoverment();
        }
    }
    #endregion

    #region RemoveAvatar
    /// <summary>
    /// The RemoveAvatar_N handlers clear slot N-1 in the lobby and mark player N as left in
    /// MainMenuManager.
    /// </summary>
    public void RemoveAvatar_1(){
        RemoveAvatar(0);
        mainMenuManager.SetPlayer01Leave();
    }

    public void RemoveAvatar_2(){
        RemoveAvatar(1);
        mainMenuManager.SetPlayer02Leave();
    }

    public void RemoveAvatar_3(){
        RemoveAvatar(2);
        mainMenuManager.SetPlayer03Leave();
    }

    public void RemoveAvatar_4(){
        RemoveAvatar(3);
        mainMenuManager.SetPlayer04Leave();
    }
    #endregion

    #region AvatarSelect    
    public void SelectSkinColor_1(){
        SelectSkinColor(0);
    }
    public void SelectSkinColor_2(){
        SelectSkinColor(1);
    }
    public void SelectSkinColor_3(){
        SelectSkinColor(2);
    }
    public void SelectSkinColor_4(){
        SelectSkinColor(3);
    }
    public void SelectAvatarDown_1(){
        SelectAvatarDown(0);
    }
    public void SelectAvatarDown_2(){
        SelectAvatarDown(1);
    }
    public void SelectAvatarDown_3(){
        SelectAvatarDown(2);
    }
    public void SelectAvatarDown_4(){
        SelectAvatarDown(3);
    }
    public void SelectAvatarUp_1(){
        SelectAvatarUp(0);
    }
    public void SelectAvatarUp_2(){
        SelectAvatarUp(1);
    }
    public void SelectAvatarUp_3(){
        SelectAvatarUp(2);
    }
    public void SelectAvatarUp_4(){
        SelectAvatarUp(3);
    }
    #endregion

    /// <summary>
    /// Copies each joined slot's name into GameManager.playerNames: offline humans from the
    /// editable input, and online humans and every AI from the fixed label. It then starts the
    /// match by mode. Online, the start button is disabled after StartRoom so a second press sends
    /// nothing.
    /// </summary>
    public void StartGame(){
        isStart = true;
        
        for (int i = 0; i < MAX_PLAYER; i++){
            if (GameManager.instance.isJoinGame[i]){
                if (GameManager.instance.multiplayerHumanConfig[i]){ 
                    if (type == GUISelectAvatarType.ONLINE){
                        GameManager.instance.playerNames[i] = guiPlayers[i].lblNameStatic.text;
                    }else{
                        GameManager.instance.playerNames[i] = guiPlayers[i].lblNameDynamic.value;
                    }
                }else{
                    GameManager.instance.playerNames[i] = guiPlayers[i].lblNameStatic.text;
                }
            }            
        }

        switch (type){
            case GUISelectAvatarType.SINGLE_PLAYER:
                mainMenuManager.PlaySingle();
            break;

            case GUISelectAvatarType.MULTI_PLAYER:    
                mainMenuManager.PlayMulti();
            break;
            case GUISelectAvatarType.ONLINE:
                LidgrenNetworkManager.instance.StartRoom();
                btnStart.isEnabled = false;
                break;
            default:
                mainMenuManager.PlaySingle();
            break;
        }        
    }

    /* GOVERMENT */

    public void InsertHumanGoverment () {
        // Single-player: choosing a human government removes every human player slot from the game
        // and reopens add-player on each slot that is no longer joined, so the human plays the
        // government instead.
        if (type == GUISelectAvatarType.SINGLE_PLAYER){
            for (int i = 0; i< MAX_PLAYER; i++){
                if (GameManager.instance.multiplayerHumanConfig[i]) {
                    RemoveAvatar(i);
                    GameManager.instance.isJoinGame[i] =false;
                    GameManager.instance.multiplayerHumanConfig[i] = false; 
                }
                if(!GameManager.instance.isJoinGame[i]) SetVisible(guiPlayers[i].btnAddPlayer, true);                  
            }
            guiGoverment.lblNameDynamic.isSelected = true;
            SetVisible(guiGoverment.lblNameDynamic, true);
            SetVisible(guiGoverment.lblTapToPlay, false); 
            SetVisible(guiGoverment.lblIsPlay, true);
        }else if (type == GUISelectAvatarType.ONLINE){
            // Online: the host may close the seat unless the host is the user in the government
            // colour index, 4. The name comes from that network user.
            if (LidgrenNetworkManager.instance.IsHost()){
                SetVisible(guiGoverment.btnClose, LidgrenNetworkManager.instance.currentUser.Id != LidgrenNetworkManager.instance.GetUserByColorIdx(4).Id);
            }else{
                SetVisible(guiGoverment.btnClose, false);
            }
            SetVisible(guiGoverment.lblTapToPlay, false);
            SetVisible(guiGoverment.lblIsPlay, true);

            SetVisible(guiGoverment.lblNameDynamic, false);
            SetVisible(guiGoverment.lblNameStatic, true);
            if (guiGoverment.lblNameStatic != null) guiGoverment.lblNameStatic.text = LidgrenNetworkManager.instance.GetUserByColorIdx(4).Name;
        }
        else    //PASS & PASS
        {
            guiGoverment.lblNameDynamic.isSelected = true;
            SetVisible(guiGoverment.btnClose, true);
            SetVisible(guiGoverment.lblNameDynamic, true);
            SetVisible(guiGoverment.lblTapToPlay, false);
            SetVisible(guiGoverment.lblIsPlay, true);
        }
        // Marks the government as human and disables its button, so the seat cannot be taken again
        // until InserAIGoverment re-enables it.
        GameManager.instance.multiplayerHumanConfig[4] = true ; 
        guiGoverment.btnGoverment.isEnabled = false;

    }

    /// <summary>
    /// Returns the government seat to AI: clears the human flag and typed name, re-enables the
    /// claim button and shows only the tap-to-play prompt. The fixed label is reset but left
    /// hidden.
    /// </summary>
    public void InserAIGoverment() {
        GameManager.instance.multiplayerHumanConfig[4] = false ;
        guiGoverment.lblNameDynamic.isSelected = false;
        guiGoverment.btnGoverment.isEnabled = true;
        guiGoverment.lblNameDynamic.value = string.Empty ;

        if (guiGoverment.lblNameStatic != null) guiGoverment.lblNameStatic.text = "Goverment" ;

        SetVisible(guiGoverment.btnClose, false);
        SetVisible(guiGoverment.lblNameDynamic, false);  
        SetVisible(guiGoverment.lblNameStatic, false);
        SetVisible(guiGoverment.lblTapToPlay, true);
        SetVisible(guiGoverment.lblIsPlay, false);        
    }
    
    /// <summary>
    /// Closes the lobby, which runs OnDisable. A client leaves the room, while the host goes back
    /// to the online map selection and keeps the room.
    /// </summary>
    public void BackClick(){
        gameObject.SetActive(false);

        if (!LidgrenNetworkManager.instance.IsHost()){
            LidgrenNetworkManager.instance.LeaveRoom();
        }else{
            mainMenuManager.utilMapSelOnline.Enable();
        }
    }

    /// <summary>
    /// Freezes the online lobby once play is ready: hides avatar cycling, add buttons and waiting
    /// labels on every slot, hides the government prompt and disables back.
    /// </summary>
    public void OnlineReady(){
        for (int i = 0; i < guiPlayers.Length; i++){
            SetVisible(guiPlayers[i].btnUp, false);
            SetVisible(guiPlayers[i].btnDown, false);
            SetVisible(guiPlayers[i].btnAddPlayer, false);
            SetVisible(guiPlayers[i].btnAddComputer, false);
            SetVisible(guiPlayers[i].lblWaitOther, false);
        }

        SetVisible(guiGoverment.lblTapToPlay, false);
        btnBack.isEnabled = false;
    }
}
