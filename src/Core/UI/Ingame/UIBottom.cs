/*
 * Bottom in-game bar whose pause button, found at Content/ButtonPause, opens the assigned UIPause
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBottom : MonoBehaviour
{
    public UIPause pauseUI;
    Button btnPause;
    private void Awake()
    {
        btnPause = transform.Find("Content/ButtonPause").GetComponent<Button>();
        btnPause.onClick.AddListener(OnPause);
    }

    void OnPause()
    {
        pauseUI.Show();
    }
    private void Start()
    {
    }

    private void Update()
    {
    }
}
