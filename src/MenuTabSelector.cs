using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuTabSelector : MonoBehaviour
{
    [SerializeField] private List<Button> tabs = new List<Button>();
    private int tabIndexCurrent = 0;

    public delegate void TabSelectorEvent(int tabIndex);
    public TabSelectorEvent OnTabSelected;

    void OnEnable() {
        // Todos los tabs estan desmarcados, pasamos a primero a seleccionado instantaneamente
        InitializeTabState();
    }

    void InitializeTabState () {
        tabIndexCurrent = 0;
        tabs[tabIndexCurrent].GetComponent<Animator>().SetTrigger("initSelected");
        for (int i = 1; i < tabs.Count; i++) {
            tabs[i].GetComponent<Animator>().SetTrigger("initUnselected");
        }
    }

    public void OnTabClicked(int tabIndex) {
        if (tabIndex == tabIndexCurrent) return;
        // Poner el antiguo a no seleccionado
        tabs[tabIndexCurrent].GetComponent<Animator>().SetTrigger("unselect");
        // Poner el de index a seleccionado
        tabs[tabIndex].GetComponent<Animator>().SetTrigger("select");
        // Lanzar evento de material en el panel.
        if (OnTabSelected != null) OnTabSelected(tabIndex);
        // GUardar el nuevo index como el actualmente seleccioando
        tabIndexCurrent = tabIndex;
    }
}
