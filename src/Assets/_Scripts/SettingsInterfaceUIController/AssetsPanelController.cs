/*
 * Builds a nested asset menu from an AssetsList tree at Start. Each sublist becomes a button whose
 * prefab carries its own AssetsPanelController as a child panel, and that child is filled
 * recursively with item buttons and deeper sublist buttons. An item button closes its panel and
 * this one, then places the item's prefab through a CreateItemCommand at the add-item console's
 * position. Panel height grows by one buttonSize.y per button added. Opening panels are shifted to
 * stay on screen: to the left of the console when the right side lacks room, and upward when the
 * bottom would be cut.
 */
using Helpers;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class AssetsPanelController : PanelController {
	public TrainingManager.AssetsList assetsList;
	public GameObject buttonPrefab;
	public Transform ItemsParent;

	[Inject]
	ILocalizationService _localization;
	[Inject]
	DiContainer container;

	public RectTransform panelToModify;
	public Vector2 buttonSize = new Vector2(195f, 28f);

	void Start() {
		if (assetsList != null) {
			// Width is reset to one button and height to zero, then height grows by buttonSize.y
			// for each non-null sublist. For example, three sublists with the default 28 height
			// end at 195 by 84.
			GetPanelRectTransform().sizeDelta = new Vector2(buttonSize.x, 0f);
			var Lists = assetsList.Sublists;
			foreach (var list in Lists) {
				if (ObjectUtil.IsNotNull(list)) {
					InitList(list);
					GetPanelRectTransform().sizeDelta += new Vector2(0f, buttonSize.y);
				}
			}
		}
	}

	public void InitList(TrainingManager.AssetsList list) {
		Button buttonUI;
		AssetsPanelController panelController = null;
		// The outgoing panelController is the child panel inside the new button; the click handler
		// opens it, and it receives this list's items and sublists.
		ConfigButton(list.Description, list.Icon, list.IconHover, out buttonUI, out panelController, true, panel.transform);
		buttonUI.onClick.AddListener(delegate {
			// The toggle state is read before everything is closed. A second click on the same
			// button therefore leaves its child closed, while a click on another button opens that
			// button's child instead.
			bool isEnabled = !panelController.PanelEnabled();

			EnablePanelRecursively(false);
			EnablePanel(true);

			panelController.EnablePanel(isEnabled);
			// Position is zeroed before CalculateChildPanelPosition, so offsets start from the
			// button's origin instead of adding to an earlier opening.
			panelController.GetPanelTransform().localPosition = Vector3.zero;
			CalculateChildPanelPosition(panelController);
		});

		// Null or empty collections add no buttons and do not touch the child panel's size.
		if (ObjectUtil.IsNotNull(list.list) && list.list.Count > 0) InitItems(list, panelController);
		if (ObjectUtil.IsNotNull(list.Sublists) && list.Sublists.Count > 0) InitSublists(list, panelController);
	}

	void InitItems(TrainingManager.AssetsList list, AssetsPanelController panelController) {
		RectTransform rect = panelController.GetPanelRectTransform();
		// Width is set only while it is still zero, because a list with both items and sublists
		// passes through InitItems and InitSublists and must be widened once.
		if (rect.sizeDelta.x == 0f) rect.sizeDelta += new Vector2(buttonSize.x, 0f);

		foreach (var item in list.list) {
			if (ObjectUtil.IsNotNull(item)) {

				Button buttonUI;
				AssetsPanelController _panelController;
				ConfigButton(item.Name, item.MenuIconNormal, item.MenuIconHover, out buttonUI, out _panelController, false, panelController.ItemsParent);
				// A C# foreach gives each iteration its own item variable, so every button places
				// its own prefab.
				buttonUI.onClick.AddListener(() => {
					panelController.TogglePanel();
					TogglePanel();
					AddItem(item.Prefab);
				});

				rect.sizeDelta += new Vector2(0f, buttonSize.y);
			}
		}
	}

	void InitSublists(TrainingManager.AssetsList list, AssetsPanelController panelController) {

		RectTransform rect = panelController.GetPanelRectTransform();
		if (rect.sizeDelta.x == 0f) rect.sizeDelta += new Vector2(buttonSize.x, 0f);

		foreach (var sublist in list.Sublists) {
			// Recursion runs on the child controller, so deeper sublist buttons attach to that
			// child's panel.
			panelController.InitList(sublist);
			rect.sizeDelta += new Vector2(0f, buttonSize.y);
		}
	}

	void ConfigButton(string name, Sprite normalIcon, Sprite hoverIcon, out Button buttonUI, out AssetsPanelController panelController, bool opensSubpanel, Transform parent) {
		// Instantiating through the DI container lets the button's components receive injection.
		// opensSubpanel only toggles the arrow marker.
		GameObject buttonObj = container.InstantiatePrefab(buttonPrefab);
		buttonObj.transform.parent = parent;

		// Item buttons ignore this output; only sublist buttons use it as their child panel.
		panelController = buttonObj.GetComponentInChildren<AssetsPanelController>();
		buttonObj.name = _localization.Get(name);

		buttonUI = buttonObj.GetComponent<Button>();
		TMPro.TextMeshProUGUI textComponent = buttonObj.GetComponentInChildren<TMPro.TextMeshProUGUI>();

		if (ObjectUtil.IsNotNull(textComponent)) textComponent.text = _localization.Get(name);

		ItemButtonController controller = buttonObj.GetComponentInChildren<ItemButtonController>();
		Image icon = controller.Icon;

		icon.sprite = normalIcon;
		icon.SetNativeSize();

		controller.SubpanelArrow.gameObject.SetActive(opensSubpanel);//classifies the panel, if the panel will open a subpanel or not
		controller.IconNormalSprite = normalIcon;
		controller.IconHoverSprite = hoverIcon;
	}

	void AddItem(GameObject prefab) {
		// Input maps are re-enabled after execution so the scene takes input again.
		Vector3 position = _addItemController.transform.position;
		CreateItemCommand command = new CreateItemCommand(prefab, TMItemType.Asset, position, _tmSceneService);
		_tmSceneService.Execute(command);
		SetInputMapsEnabled(true);
	}

	public void ToggleAssetsSubmenu() {
		// Closes the whole tree, then opens this panel only if it was closed, so the menu button
		// works as a toggle.
		bool isEnabled = !PanelEnabled();

		EnablePanelRecursively(false);
		EnablePanel(isEnabled);

		GetPanelTransform().localPosition = Vector3.zero;
		if (PanelEnabled()) {
			GetPanelTransform().localPosition = Vector3.zero;
			CalculatePanelPosition();
		}
	}

	void CalculatePanelPosition() {
		Vector3 position = GetPanelTransform().position;
		Rect rect = GetPanelRectTransform().rect;
		Vector3 localPos = GetPanelTransform().localPosition;

		// Twice the button prefab's panel width is reserved so that one level of child panels fits
		// to the right.
		float buttonSizeX = buttonPrefab.GetComponent<PanelController>().GetPanelRectTransform().rect.width;

		// Example: at x 1700 with width 195 and button width 195 on a 1920-wide screen, 1700 + 195
		// + 390 exceeds 1920, so the panel moves left by the console width plus its own width.
		if (position.x + rect.width + (buttonSizeX * 2f) > Screen.width) {//Check if it's going be open on the right
			float consoleSizeX = _addItemController.GetPanelRectTransform().rect.width;
			localPos.x = -(consoleSizeX + rect.width);
		} 

		// localPosition was zeroed beforehand, so setting y to height minus the current y raises
		// the panel by exactly the amount it would overhang.
		if (position.y - rect.height < 0f) {//Check if it's going to be cut on bottom side
			localPos.y = rect.height - position.y;
		}

		GetPanelTransform().localPosition = localPos;
	}

	void CalculateChildPanelPosition(PanelController childPanel) {
		Vector3 childPos = childPanel.GetPanelTransform().localPosition;
        Vector3 rootPanelPosition = childPanel.GetPanelTransform().position;
		Rect rect = childPanel.GetPanelRectTransform().rect;

		// Children open on the same side as this panel: a panel's width to the left if this panel
		// was moved left of the console, otherwise to the right.
		if (GetPanelTransform().localPosition.x < 0f) {//Check if position relative to console position is on its left
			childPos.x = -rect.width;
		} else {
			childPos.x = rect.width;
		}

		if (rootPanelPosition.y - rect.height < 0f) {//Check if position it's going to be cut on bottom side
			childPos.y = rect.height - rootPanelPosition.y;
		}

		childPanel.GetPanelTransform().localPosition = childPos;
	}
}
