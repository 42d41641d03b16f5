using UnityEngine;

public delegate void CallBack();                                        // Cutscene end
public delegate void CBFunc();                                          // DestoryObject timer
public delegate void CBDragFunc(eANI_DIR_PARAM _dir);                   // InputController drag
public delegate void CBPressFunc(eInput_Direction _dir, bool _isDown);  // InputController press
public delegate void CBObjectFunc(GameObject _obj);                     // stage and cat select popups
public delegate void CollBackStory();                                   // story and mini map end
