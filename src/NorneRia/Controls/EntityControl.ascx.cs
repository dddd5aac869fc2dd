/*
 * A toolbar of six image buttons whose visibility depends on a mode plus three permission flags,
 * and which reports every button click to its host through one Clicked event carrying an
 * EntityAction. Setting ControlMode or any flag reruns setMode, so the buttons always match the
 * latest mode and flag combination. The click handlers do no work of their own: they only forward
 * the clicked button and its action to subscribers, and do nothing when there are none.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using NorneRia;
using NorneRia.Classes;
using NLog;
using System.ComponentModel;

namespace NorneRia.Controls
{
    public partial class EntityControl : System.Web.UI.UserControl
    {
        public delegate void EntityControlClickDelegate(object sender, EntityClickEventArgs e);
        /// <summary>
        /// Raised by each of the six click handlers; it is null until a host subscribes, which is
        /// why every handler checks it first.
        /// </summary>
        public event EntityControlClickDelegate Clicked;
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The getter returns the mode last stored by setMode, while the setter recomputes button
        /// visibility before storing it.
        /// </summary>
        public EntityControlMode ControlMode
        {
            get { return mode; }
            set
            {
                setMode(value);
            }
        }
        /// <summary>
        /// Assigning ControlMode to itself reruns setMode with the current mode, so a flag change
        /// shows on the buttons at once rather than at the next mode change.
        /// </summary>
        [Browsable(false)]
        public bool CanEdit { get { return _canEdit;} set { _canEdit = value;ControlMode = ControlMode;} }

        [Browsable(false)]
        public bool CanDelete { get { return _canDelete; } set { _canDelete = value; ControlMode = ControlMode; } }

        [Browsable(false)]
        public bool CanAdd { get { return _canAdd; } set { _canAdd = value; ControlMode = ControlMode; } }

        /// <summary>
        /// Every branch sets all six buttons, so no visibility survives from the previous mode.
        /// Example: ReadOnly with CanEdit true, CanDelete false and the default CanAdd true shows
        /// List, Add and Edit and hides Delete, Undo and Save.
        /// </summary>
        private void setMode(EntityControlMode eMode)
        {
            switch (eMode)
            {
                case EntityControlMode.List:
                    btnList.Visible = true;
                    // Add needs both flags; since CanEdit defaults to false, Add stays hidden
                    // until CanEdit is set even though CanAdd defaults to true.
                    btnAdd.Visible = CanEdit && CanAdd;
                    
                    btnEntityControlDelete.Visible = false;
                    btnEdit.Visible = false;
                    btnUndo.Visible = false;
                    btnEntityControlSave.Visible = false;
                    break;
                case EntityControlMode.ReadOnly:
                    btnList.Visible = true;
                    btnAdd.Visible = CanEdit && CanAdd;

                    btnEntityControlDelete.Visible = CanDelete;
                    btnEdit.Visible = CanEdit;
                    btnUndo.Visible = false;
                    btnEntityControlSave.Visible = false;

                    break;
                // Same as ReadOnly except that Delete stays hidden whatever CanDelete is.
                case EntityControlMode.ReadOnlyNoDelete:
                    btnList.Visible = true;
                    btnAdd.Visible = CanEdit && CanAdd;

                    btnEntityControlDelete.Visible = false;
                    btnEdit.Visible = CanEdit;
                    btnUndo.Visible = false;
                    btnEntityControlSave.Visible = false;

                    break;
                // Undo and Save are shown regardless of the permission flags; only Delete and Edit
                // follow CanDelete and CanEdit.
                case EntityControlMode.EditUpdate:
                    btnList.Visible = true;
                    btnAdd.Visible = CanEdit && CanAdd;
                    
                    btnEntityControlDelete.Visible = CanDelete;
                    btnEdit.Visible = CanEdit;
                    btnUndo.Visible = true;
                    btnEntityControlSave.Visible = true;
                    break;
                // Delete and Edit are always hidden here, while Undo and Save are shown.
                case EntityControlMode.EditInsert:
                    btnList.Visible = true;
                    btnAdd.Visible = CanEdit && CanAdd;

                    btnEntityControlDelete.Visible = false;
                    btnEdit.Visible = false;
                    btnUndo.Visible = true;
                    btnEntityControlSave.Visible = true;
                    break;
                // Any other mode value gets the same visibility as EditUpdate.
                default:
                    btnList.Visible = true;
                    btnAdd.Visible = CanEdit && CanAdd;

                    btnEntityControlDelete.Visible = CanDelete;
                    btnEdit.Visible = CanEdit;
                    btnUndo.Visible = true;
                    btnEntityControlSave.Visible = true;
                    break;
            }

            // Stored last, after all visibility changes, so the getter returns the mode that is
            // now on screen.
            mode = eMode;
        }

        protected void btnList_Click(object sender, ImageClickEventArgs e)
        {
            // The sender passed on is the ImageButton itself, not this control.
            if (Clicked != null) Clicked(sender, new EntityClickEventArgs(EntityAction.List));
        }

        protected void btnAdd_Click(object sender, ImageClickEventArgs e)
        {
            if (Clicked != null) Clicked(sender, new EntityClickEventArgs(EntityAction.Add));
        }

        protected void btnEntityControlDelete_Click(object sender, ImageClickEventArgs e)
        {
            if (Clicked != null) Clicked(sender, new EntityClickEventArgs(EntityAction.Delete));
        }

        protected void btnEdit_Click(object sender, ImageClickEventArgs e)
        {
            if (Clicked != null) Clicked(sender, new EntityClickEventArgs(EntityAction.Edit));
        }

        protected void btnUndo_Click(object sender, ImageClickEventArgs e)
        {
            if (Clicked != null) Clicked(sender, new EntityClickEventArgs(EntityAction.Undo));
        }

        protected void btnEntityControlSave_Click(object sender, ImageClickEventArgs e)
        {
            if (Clicked != null) Clicked(sender, new EntityClickEventArgs(EntityAction.Save));
        }
        private EntityControlMode mode;
        /// <summary>
        /// These initial values mean that a control with no flags set shows only the List button in
        /// every mode except the edit modes, which also show Undo and Save.
        /// </summary>
        private bool _canEdit = false, _canDelete = false, _canAdd = true;
    }

}
