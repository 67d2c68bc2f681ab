/*
 * Routes ray-entry events from menu objects into per-category histories and, once a history holds
 * two entries, decides which object to cancel and which to hit. EntryhitCollision first feeds the
 * handler to first-hit tracking, then appends it to the list that matches its CollisionType and
 * passes that list to AddHit along with a pair callback. AddHit calls RemoveAtForList once a list
 * reaches three entries, sends a lone entry through NoRayToHit, and runs the callback when two
 * remain, comparing index 0 as the previous target with index 1 as the current one. The public
 * predicates inspect those last two entries, and CancelAll resets ray state and cancels every
 * list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
//MainMenuの各オブジェクトのが当たり判定に出た際の扱い
[System.Serializable]
public class MainMenuCollisionController : CollisionControllerBase
{
    /// <summary>
    /// Values are powers of two, so they can be combined with | and tested bitwise.
    /// </summary>
    [System.Flags]
    public enum collisionflag
    {
        None = 0,
        First = 1,
        Fade = 2

    }
    //このクラスのフラグ
    public collisionflag m_flag;
    //MainMenuのリストクラス
    public List<ObjectHandler> MainMenuHandlerList;
    //ローアーのリストクラス
    public List<ObjectHandler> LowerHandlerList;
    //カテゴリーのリストクラス
    public List<ObjectHandler> CategoryHandlerList;
    //その他のリストクラス
    public List<ObjectHandler> OtherHandlerList;
    //コンストラクタ
    public MainMenuCollisionController()
    {
        //レイがあたってるか…
        IsRay = false;
        //初めてかどうか
        IsFirst = true;
        //平面をフォーカスしているかどうか
        m_IsFocusPlane = false;
        //フラグをオンっしておく
        m_flag |= collisionflag.None;
        //当たり判定のリストクラスをインスタンス
        MainMenuHandlerList = new List<ObjectHandler>();
        LowerHandlerList    = new List<ObjectHandler>();
        CategoryHandlerList = new List<ObjectHandler>();
        OtherHandlerList    = new List<ObjectHandler>();
        // FirstHandlerList is declared in the base class, but it is created here because
        // SetFirstHandler adds to it on the very first entry.
        FirstHandlerList     = new List<ObjectHandler>();

    }

    /// <summary>
    /// IsRay turns true on every entry. A handler whose CollisionType is not MainMenu, Category or
    /// Other still counts toward first-hit tracking but goes into no list.
    /// </summary>
    public override void EntryhitCollision(ObjectHandler hitHandler)
    {
        //エントリーが起きたのでレイはあたってる
        IsRay = true;
        //初めのハンドラーが何かを決める
        SetFirstHandler(hitHandler);
        //各列挙体によってリストの中に入れる
        switch (hitHandler.m_CollisionType)
        {
            //メインメニュー列挙体だったら
            case Constants.CollisionType.MainMenu:
                // The add must come before AddHit so the new entry is counted. For example, with
                // [A,B] plus C the count is 3, so RemoveAtForList runs, and then two entries reach
                // MenuHitToHit.
                MainMenuHandlerList.Add(hitHandler);
                AddHit(hitHandler, MainMenuHandlerList, MenuHitToHit);
                break;
            //カテゴリー列挙体だったら
            case Constants.CollisionType.Category:
                CategoryHandlerList.Add(hitHandler);
                AddHit(hitHandler, CategoryHandlerList, CategoryHitToHit);
                break;
            //その他列挙体だったら
            case Constants.CollisionType.Other:
                OtherHandlerList.Add(hitHandler);
                AddHit(hitHandler, OtherHandlerList, OtherHitToHit);
                break;
        }
  }
    //初めて当たったハンドラーを決める
    protected override void SetFirstHandler(ObjectHandler hitHandler)
    {
        //IsFirstがオンだったら入る
        if (IsFirst)
        {
            // While IsFirst is on, hits accumulate until two kept entries differ in
            // triggerCategory. Plane then Plane keeps tracking, but Plane then Button turns
            // IsFirst off and empties the list, so later entries are ignored here.
            FirstHandlerList.Add(hitHandler);
            //リストの数が3以上なら古いものを消す
            if (GetListCount(FirstHandlerList) >= 3)
            {
                RemoveAtForList(FirstHandlerList);
            }
            //リストの数が2以上でトリガーカテゴリーが同じじゃなかったら入る
            if(GetListCount(FirstHandlerList) >= 2 && FirstHandlerList[0].triggerCategory != FirstHandlerList[1].triggerCategory)
            {
                //IsFirstをオフにする
                IsFirst = false;
                FirstHandlerList.Clear();
            }
        }
    }
    /// <summary>
    /// This sets IsRay false, which IsButtonToNoRay relies on, and then cancels each category list
    /// and the first-hit list.
    /// </summary>
    public override void CancelAll()
    {
        IsRay = false;
        CancelList(MainMenuHandlerList);
        CancelList(LowerHandlerList);
        CancelList(CategoryHandlerList);
        CancelList(OtherHandlerList);
        FirstHandlerCancel();

    }
    protected override void AddHit(ObjectHandler handler, List<ObjectHandler> list, Action HitToHitCallback)
    {
        //リストの中のオブジェクトの数が3以上なら古いものを消す
        if (GetListCount(list) >= 3)
        {

            RemoveAtForList(list);

        }
        //リストの中が1だったら入る
        if (IsContainCount(list, 1))
        {
            // A single entry has no previous target to pair with, so it goes through NoRayToHit
            // instead of the pair callback.
            NoRayToHit(list[0]);
        }
        //リストの数が2以上だったら入る
        if (GetListCount(list) >= 2)
        {
            // Every callback indexes [0] and [1], so it must only run once at least two entries
            // exist.
            HitToHitCallback();
        }
    }
    //MainMenu関係のフォーカス判定時に起きるハンドラー
    private void MenuHitToHit()
    {
        //ひとつ前のをみて同じじゃなかったら入る
        if (MainMenuHandlerList[0] != MainMenuHandlerList[1])
        {
            //ボタンをサムネイル間の処理
            if (IsThumbnailToButton()==false)
            {
                // The previous target is cancelled unless the pair is a thumbnail and a button in
                // either order, which keeps a thumbnail active while its buttons are focused.
                MainMenuHandlerList[0].Cancel();
            }
            // For a button followed by a thumbnail, the swap happens only when the two belong to
            // different parent objects.
            if (IsButtonToThumbnail())
            {
                //同じゲームオブジェクトではないか
                if (MainMenuHandlerList[0].parentGameObject != MainMenuHandlerList[1].parentGameObject)
                {
                    MainMenuHandlerList[0].Cancel();
                     MainMenuHandlerList[1].Hit();
                }
            }
            //メニュー間の処理
            if(IsButtonToButton()==false)
            {
                //プログレスバー(キャンセル専用）
                CancelProgress(MainMenuHandlerList[0]);
                // Outside a button-to-button move, any progress on the previous object is cleared
                // before the new one is hit. A button-to-button move hits the new one without
                // clearing that progress.
                MainMenuHandlerList[1].Hit();
            }
            else
            {
                MainMenuHandlerList[1].Hit();
            }

        }

    }

    //上のレイヤー
    private void LowerHitToHit()
    {
        //ひとつ前をみて同じじゃなかったら入る
        if (LowerHandlerList[0] != LowerHandlerList[1])
        {
            //平面とボタン間の判定
            PlaneToButton();
        }
    }
    //カテゴリー
    private void CategoryHitToHit()
    {
        //ひとつ前を見て同じじゃなかったら入る
        if (CategoryHandlerList[0] != CategoryHandlerList[1])
        {
            // Identical consecutive entries do nothing; otherwise focus passes from the previous
            // handler to the current one.
            CategoryHandlerList[0].Cancel();
            CategoryHandlerList[1].Hit();

        }
    }
    //その他
    private void OtherHitToHit()
    {
        //ひとつ前を見て同じじゃなかったら入る
        if (OtherHandlerList[0] != OtherHandlerList[1])
        {
            OtherHandlerList[0].Cancel();
            OtherHandlerList[1].Hit();
        }
    }



    //メインメニューの平面かどうか
    public bool IsFocusPlane(ObjectHandler handler)
    {
        return 　handler.triggerCategory == Constants.TriggerCategory.Plane;
    }
    //メインメニューの平面の中にあるボタンかどうか
    public bool IsButton(ObjectHandler handler)
    {
        return handler.triggerCategory == Constants.TriggerCategory.Button;
    }

    /// <summary>
    /// This is a category test only and does not look at any list.
    /// </summary>
    public bool IsThumbnail(ObjectHandler handler)
    {
        return handler.triggerCategory == Constants.TriggerCategory.Thumbnail;
    }
    //サムネイルからボタンに移るときの処理
    public bool IsThumbnailToButton()
    {
        // Both orders return true, so despite the name a button followed by a thumbnail also
        // matches.
        if(MainMenuHandlerList.Count < 2)
        {
            return false;
        }
        if(MainMenuHandlerList[0].triggerCategory == Constants.TriggerCategory.Thumbnail && MainMenuHandlerList[1].triggerCategory == Constants.TriggerCategory.Button)
        {
           return true;
        }
        if (MainMenuHandlerList[1].triggerCategory == Constants.TriggerCategory.Thumbnail && MainMenuHandlerList[0].triggerCategory == Constants.TriggerCategory.Button)
        {
            return true;
        }
        return false;
    }
    //ボタンからサムネイルに移るときの処理
    public bool IsButtonToThumbnail()
    {
        if (MainMenuHandlerList.Count < 2)
        {
            return false;
        }
        // Unlike IsThumbnailToButton, only the button-then-thumbnail order matches.
        if (MainMenuHandlerList[1].triggerCategory == Constants.TriggerCategory.Thumbnail && MainMenuHandlerList[0].triggerCategory == Constants.TriggerCategory.Button)
        {
            return true;
        }
        return false;
    }

    //ボタンから平面に移ったときの処理
    public bool IsFocusPlaneStay()
    {
        // Only the entry count is checked; the categories of the entries are not.
        if (GetListCount(LowerHandlerList) < 2)
        {
            return false;
        }
        return true;
    }
    private void PlaneToButton()
    {
        
        // Plane then button hits the button, and button then plane cancels the button; any other
        // pair changes nothing.
        if(LowerHandlerList[0].triggerCategory == Constants.TriggerCategory.Plane && LowerHandlerList[1].triggerCategory == Constants.TriggerCategory.Button)
        {
            LowerHandlerList[1].Hit();
        }
        if (LowerHandlerList[1].triggerCategory == Constants.TriggerCategory.Plane && LowerHandlerList[0].triggerCategory == Constants.TriggerCategory.Button)
        {
            LowerHandlerList[0].Cancel();
        }

    }
    //強制的にリストをクリア
    public void ForceLowerListClear()
    {
        // The list is cleared without calling Cancel on its entries.
        LowerHandlerList.Clear();
    }
    //ボタンから外れた
    public bool IsButtonToNoRay()
    {
        if (GetListCount(MainMenuHandlerList) < 2)
        {
            return false;
        }
        // IsRay is false only after CancelAll and true after any entry, so this detects the ray
        // leaving while the latest menu target was a button.
        if(MainMenuHandlerList[1].triggerCategory == Constants.TriggerCategory.Button && IsRay==false)
        {
            return true;
        }
        return false;
    }

    //ボタン→ボタン
    public bool IsButtonToButton()
    {
        if(MainMenuHandlerList.Count < 2)
        {
            return false;
        }
        if (MainMenuHandlerList[0].triggerCategory == Constants.TriggerCategory.Button && MainMenuHandlerList[1].triggerCategory == Constants.TriggerCategory.Button)
        {
            return true;
        }
        if (MainMenuHandlerList[1].triggerCategory == Constants.TriggerCategory.Button && MainMenuHandlerList[0].triggerCategory == Constants.TriggerCategory.Button)
        {
            return true;
        }
        return false;
    }



    //プログレスクリア
    public void CancelProgress(object handler)
    {
        // Only MenuObject instances have progress to clear; any other argument is ignored.
        if (handler is MenuObject)
        {
            MenuObject menuObject = handler as MenuObject;

            menuObject.HitBtnCancel();

        }
    }

    //入力支援再生
    public bool IsThumbnailToStreamingButton()
    {
        if (MainMenuHandlerList.Count < 2)
        {
            return false;
        }
        //一つ目2つめの順番に直す
        var first = MainMenuHandlerList[0];
        var second = MainMenuHandlerList[1];

        // The order matters here: a thumbnail first, then a button whose name is exactly
        // "PlayBtn".
        if (first.triggerCategory == Constants.TriggerCategory.Thumbnail && second.triggerCategory == Constants.TriggerCategory.Button && second.name == "PlayBtn")
        {
            return true;
        }
        return false;
    }
    public bool IsThumbnailToDownloadButton()
    {
        if (MainMenuHandlerList.Count < 2)
        {
            return false;
        }
        //一つ目2つめの順番に直す
        var first = MainMenuHandlerList[0];
        var second = MainMenuHandlerList[1];

        // This is the same ordered test as IsThumbnailToStreamingButton, but for a button named
        // exactly "DownloadBtn".
        if (first.triggerCategory == Constants.TriggerCategory.Thumbnail && second.triggerCategory == Constants.TriggerCategory.Button && second.name == "DownloadBtn")
        {
            return true;
        }
        return false;
    }


    public override void EntryOnTouchCollision(ObjectHandler touchHandler)
    {
        // Touch events skip the lists and flags entirely and go straight to the touched handler.
        touchHandler.OnGearVRTouch() ;

    }
}
