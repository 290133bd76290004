/*
 * Splits a SharePoint view's fields into three groups: fields the view already shows, all fields
 * eligible for it, and the eligible ones it lacks. The public constructor copies the view's type,
 * parent list and threaded flag, then Load fills the three lists from them. Calendar and threaded
 * views leave every list empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace FenraTix.SP2013.Lists.Views
{
    public class ViewColumnsInfo
    {
        private ViewColumnsInfo()
        {
            this.AlreadySelectedFields = new List<SPField>();
            this.AvailableFields = new List<SPField>();
            this.AllFields = new List<SPField>();
        }

        public ViewColumnsInfo(SPView view)
        {
            // Checked first, since every following step reads from the view.
            if (view == null)
            {
                throw new System.ArgumentException("View cannnot be null", "view");
            }

            this.AlreadySelectedFields = new List<SPField>();
            this.AvailableFields = new List<SPField>();
            this.AllFields = new List<SPField>();
            this.View = view;
            this.ViewType = View.Type;
            this.List = View.ParentList;
            this.ViewThreaded = View.Threaded;

            // Load must run last because it reads View, List, ViewType and ViewThreaded, which are
            // set above.
            Load();
        }

        private SPList List { get; set; }
        private SPView View { get; set; }

        public string ViewType { get; set; }
        public bool ViewThreaded { get; set; }
        public List<SPField> AlreadySelectedFields { get; set; }
        public List<SPField> AvailableFields { get; set; }
        public List<SPField> AllFields { get; set; }

        private void Load()
        {
            ViewsProjectedFieldInfo projInfo = ViewHelper.GetProjectedFields(View);

            List<SPField> sortedFields = ViewHelper.SortFields(List.Fields, projInfo.Fields, null);

            // The type is compared case-insensitively, so "CALENDAR" also skips loading.
            if (ViewType.ToLower() != "calendar" && !ViewThreaded)
            {
                if (View != null)
                {
                    foreach (String strInternalName in View.ViewFields)
                    {
                        // Projected field names get a Lookup placeholder instead of a lookup by
                        // internal name, keeping the view's column order.
                        if (projInfo != null && projInfo.FieldNames.ContainsKey(strInternalName) == true)
                        {
                            AlreadySelectedFields.Add(new SPFieldDummyProjected(List.Fields, "Lookup", strInternalName));
                        }
                        else
                        {
                            AlreadySelectedFields.Add(List.Fields.GetFieldByInternalName(strInternalName));
                        }
                    }
                }

                foreach (SPField spField in sortedFields)
                {
                    if (ViewHelper.ShowFieldInView(spField, View))
                    {
                        AllFields.Add(spField);

                        // Eligible fields land in AllFields in SortFields order, and those absent
                        // from ViewFields also become available. For example, eligible Title and
                        // Status with a view showing Title give AvailableFields [Status].
                        if (View == null || View.ViewFields.Exists(ViewHelper.GetInternalName(spField)) == false)
                        {
                            AvailableFields.Add(spField);
                        }
                    }
                }
            }
        }
    }
}
