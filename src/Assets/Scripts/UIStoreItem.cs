/*
 * One store entry whose button sends its itemName to the UIStore panel two levels up the
 * hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStoreItem : MonoBehaviour
{
    private Button btnBuy;
    public string itemName = "coin_1000";

    private void Awake()
    {
        btnBuy = transform.Find("Button").GetComponent<Button>();
        btnBuy.onClick.AddListener(OnBuy);
    }

    private void OnBuy()
    {
        // Expects the UIStore component on this object's grandparent transform.
        UIStore uiStore = transform.parent.parent.GetComponent<UIStore>();
        uiStore.BuyItem(itemName);
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
