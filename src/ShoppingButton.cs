/*
 * An action button for shopping, acting as Cart, Facebook or Heart according to its GameObject
 * name. Setup hides the label and disables the collider, then writes labels by system language.
 * TapDown starts the root ProgressCircle once per press and TapUp stops it. Click shows a
 * localized message through the Description object's DescriptionManager; for Heart it also fades
 * in a pink heart and animates an arrow. ShowUIText and HideUIText tween the label's alpha through
 * changeAlpha.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UniRx;

public class ShoppingButton : TapBehaviour
{
    /// <summary>
    /// Stops repeated down events in one press from restarting the circle; TapUp clears it.
    /// </summary>
    private bool isSelecting;
    private ProgressCircle progressCircle;

    private OutlineTextMesh outlineTextMesh;
    private TextMesh textMesh;
    private VideoManager videoManager;


    void Start()
    {
        // The ProgressCircle must be on the root object.
        progressCircle = transform.root.GetComponent<ProgressCircle>();
        Setup();
    }

    public void Setup()
    {
        // Setup is public, so calling it again resets the press state and turns the label back to
        // invisible.
        isSelecting = false;

        outlineTextMesh = transform.Find("Text").GetComponent<OutlineTextMesh>();
        textMesh = transform.Find("Text").GetComponent<TextMesh>();

        // Alpha 0 on both outline and text hides the label while keeping the black and white
        // colours that changeAlpha fades back in.
        outlineTextMesh.outlineColor = new UnityEngine.Color(0f,0f,0f,0f);
        textMesh.color = new UnityEngine.Color(1f,1f,1f,0f);
		this.GetComponent<BoxCollider>().enabled = false;

        // Names other than Cart, Facebook and Heart keep whatever text the mesh already has.
        if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            if (gameObject.name == "Cart")
            {
				textMesh.text = "カートに追加";
            }
            if (gameObject.name == "Facebook")
            {
                textMesh.text = "シェア";
            }
            if (gameObject.name == "Heart")
            {
				textMesh.text = "お気に入りに追加";
            }
        }
        else
        {
            if (gameObject.name == "Cart")
            {
                textMesh.text = "Add to Cart";
            }
            if (gameObject.name == "Facebook")
            {
                textMesh.text = "Share on Facebook";
            }
            if (gameObject.name == "Heart")
            {
                textMesh.text = "Add to Wish List";
            }

            // Only the non-Japanese branch renames the items, and every button that runs Setup
            // repeats it. GameObject.Find only locates active objects.
            GameObject.Find("Shopping_Item1").GetComponentInChildren<TextMesh>().text = "Floral Print\nGaucho Pants";
            GameObject.Find("Shopping_Item2").GetComponentInChildren<TextMesh>().text = "Wide Leg\nDenim Pants";
            GameObject.Find("Shopping_Item3").GetComponentInChildren<TextMesh>().text = "Suede Pumps";
        }

    }

    public override void TapDown(ref RaycastHit hit)
    {
        if (!isSelecting)
        {
            // The circle is started with no completion callback of its own.
            progressCircle.StartProgress(transform.gameObject, null);
            isSelecting = true;
        }
    }

    public override void TapUp(ref RaycastHit hit)
    {
        isSelecting = false;
        progressCircle.StopProgress();
    }

    public override void Click()
    {
        if (gameObject.name == "Facebook")
        {
            if (Application.systemLanguage == SystemLanguage.Japanese)
            {
                GameObject.Find("Description").GetComponent<DescriptionManager>().UpdateDescription("商品の情報が Facebook にシェアされました");
            }
            else
            {
                GameObject.Find("Description").GetComponent<DescriptionManager>().UpdateDescription("Item shared on Facebook page.");
            }
            GameObject.Find("Description").GetComponent<DescriptionManager>().FadeInOut();
        }

        if (gameObject.name == "Heart")
        {
            if (Application.systemLanguage == SystemLanguage.Japanese)
            {
                GameObject.Find("Description").GetComponent<DescriptionManager>().UpdateDescription("商品がお気に入りに追加されました");
            }
            else
            {
                GameObject.Find("Description").GetComponent<DescriptionManager>().UpdateDescription("Item added to wish list.");
            }
            GameObject.Find("Description").GetComponent<DescriptionManager>().FadeInOut();

            // After a 0.6 s delay, the pink heart's alpha tweens from its current value to 1 over
            // 0.5 s. iTween passes each step to changePinkHeartAlpha by name.
            iTween.ValueTo(this.gameObject, iTween.Hash("from", transform.Find("Pinked").gameObject.GetComponent<SpriteRenderer>().color.a, "to", 1, "time", 0.5f, "onUpdate", "changePinkHeartAlpha","delay",0.6f));

            // The arrow moves to local (0, -0.06, 0.09) and rotates to (5, -5, 345.4), both over
            // 0.75 s with cubic easing. A second rotation to (20.3, 30.06, 345.4) with elastic
            // easing is scheduled at 0.7 s.
            Hashtable moveTable = iTween.Hash();
				moveTable.Add("x", 0.0f);
				moveTable.Add("y",-0.06f);
				moveTable.Add("z", 0.09f);
				moveTable.Add("time", 0.75f);
				moveTable.Add("easetype", iTween.EaseType.easeInOutCubic);
				moveTable.Add("islocal",true);
				iTween.MoveTo(transform.Find("Arrow").gameObject, moveTable);

			Hashtable rotateTable = iTween.Hash();
				rotateTable.Add("x", 5.0f);
				rotateTable.Add("y", -5.0f);
				rotateTable.Add("z", 345.4f);
				rotateTable.Add("time", 0.75f);
				rotateTable.Add("easetype", iTween.EaseType.easeInOutCubic);
				rotateTable.Add("islocal",true);
				iTween.RotateTo(transform.Find("Arrow").gameObject, rotateTable);

            rotateTable = iTween.Hash();
                rotateTable.Add("x", 20.3f);
                rotateTable.Add("y", 30.06f);
                rotateTable.Add("z", 345.4f);
                rotateTable.Add("time", 0.5f);
                rotateTable.Add("delay", 0.7f);
                rotateTable.Add("easetype", iTween.EaseType.easeOutElastic);
				rotateTable.Add("islocal",true);
				iTween.RotateTo(transform.Find("Arrow").gameObject, rotateTable);

			// Makes the arrow's mesh visible for the animation.
			transform.Find("Arrow/default").gameObject.GetComponent<Renderer>().enabled = true;
        }

        if (gameObject.name == "Cart")
        {
            if (Application.systemLanguage == SystemLanguage.Japanese)
            {
                GameObject.Find("Description").GetComponent<DescriptionManager>().UpdateDescription("商品がカートに追加されました");
            }
            else
            {
                GameObject.Find("Description").GetComponent<DescriptionManager>().UpdateDescription("Item added to cart.");
            }
            GameObject.Find("Description").GetComponent<DescriptionManager>().FadeInOut();
        }
    }

    public void ShowUIText()
    {
        transform.Find("Text").GetComponent<MeshRenderer>().enabled = true;
        // The mesh renderer is enabled before the fade so the fade can be seen. The tween starts
        // from the outline's current alpha, so a show begun mid-fade continues from there.
        iTween.ValueTo(this.gameObject, iTween.Hash("from", outlineTextMesh.outlineColor.a, "to", 1, "time", 0.5f, "onUpdate", "changeAlpha"));
    }

    public void HideUIText()
    {
        // Leaves the renderer enabled at alpha 0.
        iTween.ValueTo(this.gameObject, iTween.Hash("from", outlineTextMesh.outlineColor.a, "to", 0, "time", 0.5f, "onUpdate", "changeAlpha"));
    }

    /// <summary>
    /// Called by iTween at each step. The outline stays black and the text white; only their alpha
    /// changes.
    /// </summary>
    private void changeAlpha(float alpha)
    {
        outlineTextMesh.outlineColor = new UnityEngine.Color(0f,0f,0f,alpha);
        textMesh.color = new UnityEngine.Color(1f,1f,1f,alpha);
    }

    private void changePinkHeartAlpha(float alpha)
    {
        transform.Find("Pinked").gameObject.GetComponent<SpriteRenderer>().color = new UnityEngine.Color(1f,1f,1f,alpha);
    }
}
