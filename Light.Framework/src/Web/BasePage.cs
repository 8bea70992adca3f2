/*
 * Base ASP.NET page for an entity type T and its component interface. It resolves the component
 * from the application's factory and offers helpers that send a file to the browser as an
 * attachment. A file path is sent directly, with a content type picked from its extension. A
 * DataSet or DataTable is first exported by FileHelper to a uniquely named temporary file, which
 * the private overload sends and then deletes. Once sending starts, Response.End is called, so
 * page code after the call does not run.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Web;
using System.Web.UI;
using Light.Framework.Castle;
using Light.Framework.Contract;
using Light.Utility;

namespace Light.Framework.Web {
	public class BasePage<T, ITComponent>: Page where T : class, IEntity, new()
		where ITComponent : IComponent<T> {

		protected virtual ITComponent IComponent {
			// Each access calls the factory again rather than keeping the result.
			get { return (ITComponent)ServerApplication.ComponentFactory.Create<ITComponent>(); }
		}

		protected OperateResult Result = new OperateResult();

		/// <summary>
		/// 下载文件
		/// </summary>
		protected void TransmitFile(String filePath) {
			FileInfo fi = new FileInfo(filePath);
			// A missing file makes this a no-op: the response is left untouched and not ended.
			if (!fi.Exists)
				return;
			String ContentType = null;
			// Extensions are compared in lower case, e.g. "Report.PDF" gives application/pdf. Any
			// extension not listed leaves ContentType null.
			switch (fi.Extension.ToLower()) {
				case ".txt":
				case ".ini":
				case ".log":
					ContentType = "text/plain";
					break;
				case ".xml":
					ContentType = "text/xml";
					break;
				case ".zip":
					ContentType = "application/x-zip-compressed";
					break;
				case ".pdf":
					ContentType = "application/pdf";
					break;
				case ".doc":
					ContentType = "application/msword";
					break;
				case ".xls":
					ContentType = "application/vnd.ms-excel";
					break;
				case ".ppt":
				case ".pps":
					ContentType = "application/vnd.ms-powerpoint";
					break;
				case ".tif":
					// Image types carry the HTML-attribute-encoded file name as a name parameter.
					ContentType = String.Format("image/tiff;name=\"{0}\"", HttpUtility.HtmlAttributeEncode(fi.Name));
					break;
				case ".jpg":
					ContentType = String.Format("image/jpeg;name=\"{0}\"", HttpUtility.HtmlAttributeEncode(fi.Name));
					break;
				case ".png":
				case ".gif":
				case ".bmp":
					// e.g. logo.png gives image/png;name="logo.png".
					ContentType = String.Format("image/{0};name=\"{1}\"", fi.Extension.TrimStart(new Char[] { '.' }), HttpUtility.HtmlAttributeEncode(fi.Name));
					break;
				default:
					break;
			}


			try {
				// Clearing content and headers drops anything the page had already buffered, so
				// only the file is sent.
				Response.Clear();
				Response.ClearContent();
				Response.ClearHeaders();
				Response.ContentType = ContentType;
				// The file name is URL-encoded, e.g. a space becomes '+'.
				Response.AddHeader("content-disposition", String.Format("attachment;filename=\"{0}\"", HttpUtility.UrlEncode(fi.Name)));
				Response.TransmitFile(filePath);
				Response.Flush();
			}
			finally {
				// The caller's file is kept for later downloads; Response.End then stops the rest of
				// the page.
				Response.End();
			}

		}

		/// <summary>
		/// 下载文件
		/// </summary>
		protected void TransmitFile(DataSet dataset, DataFileType fileType) {
			if (dataset != null) {
				// A Txt export uses only the first table. With no tables, Txt reaches the switch
				// below, whose default returns without sending anything.
				if (fileType == DataFileType.Txt && dataset.Tables.Count > 0) {
					this.TransmitFile(dataset.Tables[0], fileType);
				}else {
					// A 32-hex-digit Guid in the system temp folder keeps concurrent exports from
					// colliding. The browser is offered DataSetName plus the extension instead.
					String fileGuid = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
					String tranFileName = dataset.DataSetName;
					String ContentType = null;
					switch (fileType) {
						case DataFileType.Xml:
							fileGuid += ".xml";
							tranFileName += ".xml";
							ContentType = "text/xml";
							break;
						case DataFileType.Excel:
							fileGuid += ".xls";
							tranFileName += ".xls";
							ContentType = "application/vnd.ms-excel";
							break;
						default:
							return;
					}
					FileHelper fileHelper = new FileHelper();
					fileHelper.Export(dataset, fileGuid, fileType);
					this.TransmitFile(ContentType, tranFileName, fileGuid);
				}
			}
		}

		/// <summary>
		/// 下载文件
		/// </summary>
		protected void TransmitFile(DataTable table, DataFileType fileType) {
			if (table != null) {
				
				String fileGuid = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
				// e.g. a table named Orders exported as Excel is offered as Orders.xls.
				String tranFileName = table.TableName;
				String ContentType = null;
				switch (fileType) {
					case DataFileType.Txt:
						fileGuid += ".txt";
						tranFileName += ".txt";
						ContentType = "text/plain";
						break;
					case DataFileType.Xml:
						fileGuid += ".xml";
						tranFileName += ".xml";
						ContentType = "text/xml";
						break;
					case DataFileType.Excel:
						fileGuid += ".xls";
						tranFileName += ".xls";
						ContentType = "application/vnd.ms-excel";
						break;
					default:
						return;
				}
				FileHelper fileHelper = new FileHelper();
				fileHelper.Export(table, fileGuid, fileType);
				this.TransmitFile(ContentType, tranFileName, fileGuid);
			}
		}

		/// <summary>
		/// Deletes the temporary file in finally, so it is removed even when sending fails, and
		/// only then ends the response.
		/// </summary>
		private void TransmitFile(String contentType,String tranFileName, String tempFileName) {
			try {
				Response.Clear();
				Response.ClearContent();
				Response.ClearHeaders();
				Response.ContentType = contentType;
				Response.AddHeader("content-disposition", String.Format("attachment;filename={0}", HttpUtility.UrlEncode(tranFileName)));
				Response.TransmitFile(tempFileName);
				Response.Flush();
			}finally {
				File.Delete(tempFileName);
				Response.End();
			}
		}
	}
	/// <summary>
	/// Adds nothing to BasePage and is visible only inside this assembly.
	/// </summary>
	internal class BaseEditPage<T,ITComponent>:BasePage<T,ITComponent> where T:class,IEntity, new()
	where ITComponent:IComponent<T> {

	}
}
