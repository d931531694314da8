using System.Collections.Generic;
using System.ComponentModel;
using JetBrains.Annotations;

namespace Updater.News
{
	/// <summary>
	/// Новости под "Последние новости"
	/// </summary>
	public class SliderViewModel : INotifyPropertyChanged
	{
		private List<NewsItemViewModel> _news = new List<NewsItemViewModel>();

		public List<NewsItemViewModel> News
		{
			get { return _news; }
			private set
			{
				_news = value;
				OnPropertyChanged("News");
			}
		}

		//Вызывается из фонового потока: WPF сам переносит PropertyChanged в поток окна
		public void Initialize(List<NewsItemViewModel> list)
		{
			News = list;
		}

		//Новый список заставляет вид перечитать тексты на текущем языке
		public void ChangeLang()
		{
			News = new List<NewsItemViewModel>(News);
		}

		public event PropertyChangedEventHandler PropertyChanged;

		[NotifyPropertyChangedInvocator]
		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
