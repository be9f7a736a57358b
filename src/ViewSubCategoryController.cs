/*
 * Keeps at most one subcategory shown through this controller. ShowSubcategory hides the current
 * one before showing the requested id. Activate opens defaultSubcategory when it is set.
 * HideAllSubcategories hides every entry and clears the current selection.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ViewSubCategoryController : MonoBehaviour {

    public List<ViewSubCategory> subcategories = new List<ViewSubCategory>();
    public string defaultSubcategory;

    ViewSubCategory currentSubcategory;

    public void Activate() {
        if (!string.IsNullOrEmpty(defaultSubcategory)) {
            ShowSubcategory(defaultSubcategory);
        }
    }

    public void ShowSubcategory(string id) {
        var toShow = subcategories.SingleOrDefault(o => o.id == id);

        if (currentSubcategory != null) {
            // Asking for the id already shown returns early, so its Show and animation are not
            // replayed.
            if (currentSubcategory.id == toShow.id) {
                return;
            }
            else {
                currentSubcategory.Hide();
            }
        }

        currentSubcategory = toShow;
        toShow.Show();
    }

    public void HideAllSubcategories() {
        foreach (var item in subcategories) {
            item.Hide();
        }

        // Clearing the current selection lets the next ShowSubcategory call show any id, even the
        // one shown last.
        currentSubcategory = null;
    }
}
