/*
 * Holds the inputs for creating a lesson from a chosen resource, plus the shape of a
 * lesson-preparation resource with its textbook and catalog node. CreateCurricumInputModel carries
 * resource, class, grade, textbook and catalog identifiers. Convert2Document projects only its
 * resource fields into a Document and fixes the provider and service type. The class, grade,
 * textbook and catalog fields are not part of that projection and stay on the input model.
 */
using JalleRen.IPC.Model;
using Newtonsoft.Json;
using System;
using System.Web;

namespace AlneTro.Model.CreateCurricum
{
    public class CreateCurricumInputModel
    {
        public int ResourcesId { get; set; }
        public string ResourcesName { get; set; }
        public string ResourcesType { get; set; }
        public string MaterialId { get; set; }
        public string MaterialTypeEnum { get; set; }
        public string PaperTypeEnum { get; set; }
        public bool CanTest { get; set; }
        public string StageId { get; set; }
        public int GradeId { get; set; }
        public int CourseId { get; set; }
        public int SubjectId { get; set; }
        public string SubjectName { get; set; }
        public int ClassId { get; set; }
        public int TextbookVersionId { get; set; }
        public string TextbookversionName { get; set; }
        public int TextbookId { get; set; }
        public string TextbookName { get; set; }
        public int CatalogId { get; set; }
        public string CatalogPath { get; set; }
        public string CatalogName { get; set; }
        public string CatalogNamePath { get; set; }

        /// <summary>
        /// ResourcesType becomes Extension and ResourcesName becomes Title. The integer ResourcesId
        /// is turned into its decimal string, so 42 becomes "42". Provider and ServiceType are
        /// always the constants I_CLASS and LECTURE, whatever the input.
        /// </summary>
        public Document Convert2Document()
        {
            return new Document
            {
                Extension = this.ResourcesType,
                Id = this.ResourcesId.ToString(),
                Provider = "I_CLASS",
                ServiceType = "LECTURE",
                Title = this.ResourcesName,
                MaterialId = this.MaterialId,
                MaterialTypeEnum = this.MaterialTypeEnum,
                PaperTypeEnum = this.PaperTypeEnum,
                CanTest = this.CanTest
            };
        }
    }

    /// <summary>
    /// Pairs a resource with the textbook and catalog node it belongs to. Its fields parallel the
    /// resource, textbook and catalog fields of CreateCurricumInputModel, though nothing here
    /// converts between the two.
    /// </summary>
    public class LessonPreparationResourcesModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public string Extension { get; set; }
        public string MaterialId { get; set; }
        public string MaterialTypeEnum { get; set; }
        public string PaperTypeEnum { get; set; }
        public bool CanTest { get; set; }

        public TextbookModel Textbook { get; set; }
        public NodeModel Node { get; set; }
    }

    public class TextbookModel
    {
        public int CourseId { get; set; }
        public int SubjectId { get; set; }
        public string StageId { get; set; }
        public string SubjectName { get; set; }
        public int VersionId { get; set; }
        public string VersionName { get; set; }
        public int TextbookId { get; set; }
        public string Volume { get; set; }
    }

    public class NodeModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Path { get; set; }
        public string NamePath { get; set; }
    }
}
