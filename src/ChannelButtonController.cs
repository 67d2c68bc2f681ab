/*
 * Subclass of the base button controller whose Awake and click hook both do nothing.
 */
using UnityEngine;

public class ChannelButtonController : BaseButtonController {

    protected override void Awake()
    {

    }

    protected override void OnClick(string objectName)
    {
		
    }
}
