/*
 * Thin static wrappers over GenericProvider for PanoramaTemplate. They list all templates, save a
 * new one, delete one and fetch one by id, each forwarding straight to the base call.
 */
using System.Collections.Generic;
using ValnoLio.Panorama.DataEntity.PanoEditor;
using ValnoLio.Frameworks.Data;

namespace ValnoLio.Panorama.DataAccess.PanoEditor
{
    public class PanoramaTemplateProvider : GenericProvider<PanoramaTemplate>
    {
        public static IList<PanoramaTemplate> FindAllTemplate()
        {
            return GenericProvider<PanoramaTemplate>.FindAll();
        }

        public static void AddTemplate(PanoramaTemplate t)
        {
            GenericProvider<PanoramaTemplate>.Save(t);
        }

        public static void DeleteTemplate(PanoramaTemplate t)
        {
            GenericProvider<PanoramaTemplate>.Delete(t);
        }

        public static PanoramaTemplate FindTemplateById(long id)
        {
            // Passes true as the second argument to FindById.
            return GenericProvider<PanoramaTemplate>.FindById(id, true);
        }
    }
}
