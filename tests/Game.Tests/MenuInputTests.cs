/*
 * Checks menu navigation through the event system. A Move selects the neighbour that Column
 * linked, a Move with no neighbour keeps the selection, and Submit clicks the selected button.
 * With sendNavigationEvents off, both moves and submits are ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static TitleScene;

public class MenuInputTests : StandIn
{
    [Fact]
    public void MovesSelectTheNeighbourAndSubmitClicksOnlyWhileNavigationIsOn()
    {
        List<string> clicked = new List<string>();
        Button[] menu = Load("Menu", () => {
            EventSystem events = Boot.Events();
            Button[] buttons = { MakeButton("Play", null, () => clicked.Add("Play")), MakeButton("Quit", null, () => clicked.Add("Quit")) };
            Column(buttons);
            events.firstSelectedGameObject = buttons[0].gameObject;
            return buttons;
        });
        Assert.Same(menu[0].gameObject, EventSystem.current.currentSelectedGameObject);
        // Down reaches Quit, and right has no neighbour, so Quit stays selected.
        Move("Vertical", -1);
        Move("Horizontal", 1);
        Assert.Same(menu[1].gameObject, EventSystem.current.currentSelectedGameObject);
        Tap("Submit");
        Assert.Equal(new[] { "Quit" }, clicked);

        // With navigation events off, the move up and the second click both do nothing.
        EventSystem.current.sendNavigationEvents = false;
        Move("Vertical", 1);
        Tap("Submit");
        Assert.Same(menu[1].gameObject, EventSystem.current.currentSelectedGameObject);
        Assert.Single(clicked);
    }
}
