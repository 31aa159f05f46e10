/*
 * Carries one search's inputs to a map operation. These are the map and keyword, the area (a city
 * plus an optional Region district or a DrawingRegion), the phone and company-name filters, and
 * the page to fetch. Tencent's search reads Page once as its first page_index and counts up from
 * there.
 */
using mapPoiExport.bean;
using mapPoiExport.map.bean;

namespace mapPoiExport.map.search.bean
{
    /// <summary>
    /// What one search asks for. Page counts from 1.
    /// </summary>
    public class SearchParam
    {
        private string mapType;
        private string keyword;
        private string city;
        private string provinceName;
        private string companyNameInclude;
        private string companyNameExclude;
        private bool isSkipEmptyPhone;
        private bool isOnlyCollectPhone;
        private bool isOnlySaveFirstPhone;
        /// <summary>
        /// When District has a non-empty Name, the Tencent search reads its Merger_name to choose
        /// how the region text is written.
        /// </summary>
        private Region district;
        private DrawingRegion drawingRegion;
        /// <summary>
        /// Defaults to 1, so a new parameter set asks for the first page unless told otherwise.
        /// </summary>
        private int page = 1;

        public string MapType { get => mapType; set => mapType = value; }
        public string Keyword { get => keyword; set => keyword = value; }
        public string City { get => city; set => city = value; }
        public string ProvinceName { get => provinceName; set => provinceName = value; }
        public string CompanyNameInclude { get => companyNameInclude; set => companyNameInclude = value; }
        public string CompanyNameExclude { get => companyNameExclude; set => companyNameExclude = value; }
        public bool IsSkipEmptyPhone { get => isSkipEmptyPhone; set => isSkipEmptyPhone = value; }
        public bool IsOnlyCollectPhone { get => isOnlyCollectPhone; set => isOnlyCollectPhone = value; }
        public bool IsOnlySaveFirstPhone { get => isOnlySaveFirstPhone; set => isOnlySaveFirstPhone = value; }
        public Region District { get => district; set => district = value; }
        public DrawingRegion DrawingRegion { get => drawingRegion; set => drawingRegion = value; }
        public int Page { get => page; set => page = value; }
    }
}
