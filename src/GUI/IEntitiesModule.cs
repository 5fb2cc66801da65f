/*
 * Declares what a GUI module offers for entities of type T: selection, controls to validate, add,
 * duplicate, delete, a closing check and save.
 */
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using ReportDeployer.Entities;

namespace ReportDeployer.GUI
{
    public interface IEntitiesModule<T>
    {
        T selectedEntity();

        BaseEdit[] getValidateControls();

        void changeFieldsTemplate();

        void add();

        void duplicate();

        void delete(bool showMessage = true);

        bool isCanClose();

        bool save();
    }
}
