/*
 * Input module that handles only navigation: it sends update, then move, then submit events to the
 * selected object, skipping each once an earlier one was used, and does no pointer processing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MouselessInput : StandaloneInputModule {
    public override void Process()
    {
        bool usedEvent = SendUpdateEventToSelectedObject();
        if (eventSystem.sendNavigationEvents)
        {
            if (!usedEvent)
                usedEvent |= SendMoveEventToSelectedObject();

            if (!usedEvent)
                SendSubmitEventToSelectedObject();
        }

    }

}
