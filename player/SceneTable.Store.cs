// The engine player's scene table, continued: the Home store screen and its pages (bank, extras,
// shoes, equipment), with a header of its own whose title arrows page through them.
using AldeTra;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void HomeStore(HomeController home, Transform canvas, GameObject header, GameObject bottom)
    {
        // The header sits on the screen, so it wakes (and its title finds its subtitle) with the
        // scene and hides with the screen.
        var store = HomeScreen<StoreScreen>("StoreScreen", home.transform, ScreenTypes.Store, "store", null, bottom);
        var storeHeader = store.topHeader = Panel("StoreHeader", store.transform);
        var title = Translated("Title", storeHeader.transform, "store", typeof(GroupScreenTitle)).GetComponent<GroupScreenTitle>();
        Translated("Subtitle", title.transform, "bank");
        title.leftButton = Btn("LeftButton", title.transform, "<");
        title.rightButton = Btn("RightButton", title.transform, ">");
        title.OnLeftButton.AddListener(store.PrevPage);
        title.OnRightButton.AddListener(store.NextPage);
        Add<UserCredits>("Credits", storeHeader.transform, typeof(Text));

        var t = store.transform;
        var bank = StorePage<BankSubScreen>("BankSubScreen", t, "bank");
        bank.bankList = ClubList<BankItem>("BankList", bank.transform, out var pack);
        pack.Name = Label("Name", pack.transform, "");
        pack.Credits = Label("Credits", pack.transform, "");
        pack.Price = Label("Price", pack.transform, "");
        bank.loadingText = Label("LoadingText", bank.transform, "Loading...");
        Btn("BuyButton", bank.BottomBar.transform, "Buy", bank.OnBuyClick);

        var extras = StoreShop<ExtrasSubScreen, AddonItem>("ExtrasSubScreen", t, "extras", GameItemType.Addon, out var addon);
        addon.Name = Label("Name", addon.transform, "");
        addon.Duration = Label("Duration", addon.transform, "");
        addon.Price = Label("Price", addon.transform, "");
        extras.helpPopup = ClubHelp("HelpPopup", extras.transform);
        Btn("HelpButton", extras.BottomBar.transform, "Help", extras.OnExtrasHelpClicked);

        var shoes = StoreShop<ShoesSubScreen, ShoesItem>("ShoesSubScreen", t, "shoes", GameItemType.Shoe, out var shoe);
        shoe.Type = Label("Type", shoe.transform, "");
        shoe.Duration = Label("Duration", shoe.transform, "");
        shoe.Price = Label("Price", shoe.transform, "");
        shoe.stars = ClubStars(shoe.transform, 3);
        shoes.helpPopup = ClubHelp("HelpPopup", shoes.transform);
        Btn("HelpButton", shoes.BottomBar.transform, "Help", shoes.OnShoesHelpClicked);

        var equipment = StoreShop<EquipmentSubScreen, EquipItem>("EquipmentSubScreen", t, "equipment", GameItemType.Equipment, out var kit);
        kit.Type = Label("Type", kit.transform, "");
        kit.Price = Label("Price", kit.transform, "");
        equipment.helpPopup = ClubHelp("HelpPopup", equipment.transform);
        Btn("HelpButton", equipment.BottomBar.transform, "Help", equipment.OnEquipHelpClicked);

        store.subScreens = new[]
        {
            new StoreScreen.SubScreenData { type = StoreScreen.SubScreen.BANK, view = bank.gameObject },
            new StoreScreen.SubScreenData { type = StoreScreen.SubScreen.EXTRAS, view = extras.gameObject },
            new StoreScreen.SubScreenData { type = StoreScreen.SubScreen.SHOES, view = shoes.gameObject },
            new StoreScreen.SubScreenData { type = StoreScreen.SubScreen.EQUIPMENT, view = equipment.gameObject },
        };
    }

    /// <summary>A store page, inactive until the store shows it, with a bottom bar of its own.</summary>
    static T StorePage<T>(string name, Transform store, string titleKey) where T : SubScreenView
    {
        var page = Add<T>(name, store);
        page.TitleKey = titleKey;
        page.BottomBar = Panel("BottomBar", page.transform);
        return Hidden(page);
    }

    /// <summary>An add-on page: its type, the item list with row template R, a buy button and the
    /// preview (the equipment page previews the kit on the club's keeper).</summary>
    static T StoreShop<T, R>(string name, Transform store, string titleKey, GameItemType type, out R row)
        where T : AddonStoreView where R : ListItem
    {
        var page = StorePage<T>(name, store, titleKey);
        page.type = type;
        page.list = ClubList<R>("ItemList", page.transform, out row);
        page.buyButton = Btn("BuyButton", page.BottomBar.transform, "Buy");
        if (type == GameItemType.Equipment) ClubKeeperPreview(page.transform);
        else
        {
            var preview = Add<ImagePreviewer>("Previewer", page.transform);
            Label("Name", preview.transform, "");
            Label("Detail", preview.transform, "");
            Add<Image>("Image", preview.transform);
            preview.items = new ImagePreviewer.ItemData[5];
            for (int i = 0; i < 5; i++) preview.items[i] = new ImagePreviewer.ItemData { id = i, sprite = Blank(titleKey + i) };
        }
        return page;
    }
}
